namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using EnvDTE;
    using EnvDTE80;
    using Microsoft.VisualStudio.TemplateWizard;
    using NationalInstruments.DAQmx.ComponentModel.Design;
    using NationalInstruments.MeasurementStudio.WizardFramework;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using VSLangProj;

    /// <summary>
    /// Helpers the wizards share: file names, task-file code, nesting, and starting the item
    /// templates and the component designer wizard.
    /// </summary>
    internal static class WizardUtility
    {
        private const string DaqComponentItemTemplate = "DaqComponent.zip";
        private const string FormItemTemplate = "Form.zip";
        private const string MxbExtension = ".mxb";

        /// <summary>
        /// The task a wizard leaves for the add-item wizard it starts, keyed by the DTE both run in.
        /// </summary>
        private static readonly Dictionary<DTE, MxbCreationInfo> _componentWizardInfos = new Dictionary<DTE, MxbCreationInfo>();

        /// <summary>
        /// Cancels the template wizard; Visual Studio then drops the template.
        /// </summary>
        public static void CancelWizard()
        {
            throw new WizardCancelledException();
        }

        /// <summary>
        /// Returns the base name with the language's code file extension.
        /// </summary>
        public static string GetFullFileName(ProjectLanguage language, string baseName)
        {
            ParameterCheck.ValidateNotEmpty(baseName, "baseName");
            switch (language)
            {
                case ProjectLanguage.CSharp:
                    return baseName + ".cs";
                case ProjectLanguage.VisualBasic:
                    return baseName + ".vb";
                default:
                    throw ExceptionBuilder.LanguageNotSupported();
            }
        }

        /// <summary>
        /// Runs the task file's code generator.
        /// </summary>
        public static void GenerateMxbCode(Project project, string mxbFileName)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            ParameterCheck.ValidateNotEmpty(mxbFileName, "mxbFileName");
            ((VSProjectItem)project.ProjectItems.Item(mxbFileName).Object).RunCustomTool();
        }

        /// <summary>
        /// A code file beside a task file of the same base name is that task's component file.
        /// </summary>
        public static bool IsDaqComponentFile(ProjectItem item)
        {
            ParameterCheck.ValidateNotNull(item, "item");
            return GetMxbItem(item) != null;
        }

        public static void MakeDaqComponentFileDependentUponMxb(ProjectItem item)
        {
            ParameterCheck.ValidateNotNull(item, "item");
            GetMxbItem(item).ProjectItems.AddFromFile(item.get_FileNames(1));
        }

        private static ProjectItem GetMxbItem(ProjectItem item)
        {
            ParameterCheck.ValidateNotNull(item, "item");
            string extension = Path.GetExtension(item.Name);
            if (!string.Equals(extension, ".cs", StringComparison.OrdinalIgnoreCase) && !string.Equals(extension, ".vb", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string mxbName = Path.GetFileNameWithoutExtension(item.Name) + MxbExtension;
            return item.Collection.Cast<ProjectItem>().FirstOrDefault(other => string.Equals(other.Name, mxbName, StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsComponentWizardInfoInGlobalDictionary(Wizard wizard)
        {
            ParameterCheck.ValidateNotNull(wizard, "wizard");
            return _componentWizardInfos.ContainsKey(GetDte(wizard));
        }

        public static MxbCreationInfo GetComponentWizardInfoFromGlobalDictionary(Wizard wizard)
        {
            ParameterCheck.ValidateNotNull(wizard, "wizard");
            return _componentWizardInfos[GetDte(wizard)];
        }

        public static void RemoveComponentWizardInfoFromGlobalDictionary(Wizard wizard)
        {
            ParameterCheck.ValidateNotNull(wizard, "wizard");
            _componentWizardInfos.Remove(GetDte(wizard));
        }

        private static DTE GetDte(Wizard wizard)
        {
            ParameterCheck.ValidateNotNull(wizard, "wizard");
            return (DTE)wizard.GetService(typeof(DTE));
        }

        /// <summary>
        /// Adds a task file and its component through the add-item wizard, which takes the task
        /// from the global dictionary.
        /// </summary>
        public static void RunAddDaqComponentWizard(Wizard wizard, Project project, string taskName, MxbCreationInfo info)
        {
            ParameterCheck.ValidateNotNull(wizard, "wizard");
            ParameterCheck.ValidateNotNull(project, "project");
            ParameterCheck.ValidateNotEmpty(taskName, "taskName");
            ParameterCheck.ValidateNotNull(info, "info");
            _componentWizardInfos[GetDte(wizard)] = info;
            project.ProjectItems.AddFromTemplate(GetItemTemplate(project, DaqComponentItemTemplate), taskName + MxbExtension);
        }

        public static void RunAddFormWizard(Project project, string formFileName)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            ParameterCheck.ValidateNotEmpty(formFileName, "formFileName");
            project.ProjectItems.AddFromTemplate(GetItemTemplate(project, FormItemTemplate), formFileName);
        }

        private static string GetItemTemplate(Project project, string templateName)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            string language = project.UniqueName.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase) ? "VisualBasic" : "CSharp";
            return ((Solution2)project.DTE.Solution).GetProjectItemTemplate(templateName, language);
        }

        /// <summary>
        /// Adds a component of the given type to the form through the component designer wizard.
        /// </summary>
        public static void RunComponentDesignerWizard(Project project, string componentType, string formFileName, DesignerWizardMode mode)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            ParameterCheck.ValidateNotEmpty(componentType, "componentType");
            ParameterCheck.ValidateNotEmpty(formFileName, "formFileName");
            DesignUtility.RunDesignerWizard(project.ProjectItems.Item(formFileName), componentType, mode);
        }

        public static void CloseAllDocuments(Project project, bool save)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            project.DTE.Documents.CloseAll(save ? vsSaveChanges.vsSaveChangesYes : vsSaveChanges.vsSaveChangesNo);
        }
    }
}
