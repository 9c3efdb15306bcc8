/*
 * Builds a test project from DAQ tasks stored in MAX. RunStarted shows an options dialog that
 * edits the shared _options instance; any result other than OK cancels the wizard. Once the
 * project exists, each selected task gets a DAQ component through the add-component wizard, as a
 * copy of or a reference to the MAX task. Optionally, each task also gets a test form with
 * component usage code. A modeless progress form counts the steps, and all documents are closed
 * after each one. Both dialogs are owned by the Visual Studio window when the IMsShell service is
 * available.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using EnvDTE;
    using NationalInstruments.DAQmx.ComponentModel;
    using NationalInstruments.DAQmx.ComponentModel.Design;
    using NationalInstruments.MeasurementStudio.Interfaces80;
    using NationalInstruments.MeasurementStudio.WizardFramework;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;

    public class DaqTemplateTestProjectWizard : Wizard
    {
        /// <summary>
        /// This one instance is handed to the options dialog, which writes the user's choices into
        /// it. AddSelectedTasks reads those same choices later, so both sides must keep using this
        /// reference.
        /// </summary>
        private DaqTemplateTestProjectWizardOptions _options = new DaqTemplateTestProjectWizardOptions();
        private const string ComponentSuffix = "Component";
        private const string TestFormSuffix = "Form";

        private void AddSelectedTasks(Project project)
        {
            ParameterCheck.ValidateNotNull<Project>(project, "project");
            DaqTemplateTestProjectWizardItem[] selectedItems = this.GetSelectedItems();
            if (selectedItems.Length != 0)
            {
                // There is one step per task, doubled when usage code is generated. For example, 3
                // selected tasks with usage code give 6 steps: each task advances the bar once
                // before its component and once before its test form.
                int stepCount = selectedItems.Length;
                if (this.Options.GenerateComponentUsageCode)
                {
                    stepCount *= 2;
                }
                // The using block disposes the progress form after the loop, and also when a step
                // throws.
                using (DaqTemplateTestProgressForm form = new DaqTemplateTestProgressForm(stepCount))
                {
                    this.ShowModelessDialog(form);
                    for (int i = 0; i < selectedItems.Length; i++)
                    {
                        DaqTemplateTestProjectWizardItem item = selectedItems[i];
                        // The label and the bar are updated before the work starts, so the form
                        // names the task that is currently being generated.
                        form.CurrentItem = item.TaskName;
                        form.IncrementStep();
                        this.AddTask(project, item.TaskName);
                        WizardUtility.CloseAllDocuments(project, true);
                        if (this.Options.GenerateComponentUsageCode)
                        {
                            form.IncrementStep();
                            this.AddTestForm(project, item.TaskName);
                            WizardUtility.CloseAllDocuments(project, true);
                        }
                    }
                }
            }
        }

        private void AddTask(Project project, string taskName)
        {
            ParameterCheck.ValidateNotNull<Project>(project, "project");
            ParameterCheck.ValidateNotEmpty(taskName, "taskName");
            MxbCreationInfo mxbCreationInfo = this.GetMxbCreationInfo(taskName);
            WizardUtility.RunAddDaqComponentWizard(this, project, taskName, mxbCreationInfo);
        }

        /// <summary>
        /// Depends on AddTask having already run for the same task name, because the component
        /// class is looked up by name. AddSelectedTasks keeps that order.
        /// </summary>
        private void AddTestForm(Project project, string taskName)
        {
            ParameterCheck.ValidateNotNull<Project>(project, "project");
            ParameterCheck.ValidateNotEmpty(taskName, "taskName");
            string testFormName = this.GetTestFormName(taskName);
            WizardUtility.RunAddFormWizard(project, testFormName);
            string componentType = GetComponentType(project, taskName);
            WizardUtility.RunComponentDesignerWizard(project, componentType, testFormName, DesignerWizardMode.UsageCode);
        }

        /// <summary>
        /// Matches on the simple class name after the last dot, using an ordinal, case-sensitive
        /// comparison. For example, task "Voltage" looks for "VoltageComponent", so
        /// "MyApp.VoltageComponent" matches and that full name is returned. Without a match, the
        /// result is an empty string.
        /// </summary>
        private static string GetComponentType(Project project, string taskName)
        {
            ParameterCheck.ValidateNotNull<Project>(project, "project");
            string componentType = string.Empty;
            string componentClassName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", taskName, ComponentSuffix);
            foreach (string derivedClassName in DesignUtility.GetDerivedClassNamesInProject(project, typeof(DaqComponent)))
            {
                string className = derivedClassName;
                int index = className.LastIndexOf('.');
                if (index > 0)
                {
                    className = className.Substring(index + 1);
                }
                if (className == componentClassName)
                {
                    componentType = derivedClassName;
                    break;
                }
            }
            return componentType;
        }

        private MxbCreationInfo GetMxbCreationInfo(string taskName)
        {
            ParameterCheck.ValidateNotEmpty(taskName, "taskName");
            // When CopyToProjectTask is true, the component gets a copy of the MAX task; otherwise
            // it refers to the MAX task.
            MxbCreator creator = this.Options.CopyToProjectTask ? MxbCreator.CopyOfMaxTask : MxbCreator.ReferenceToMaxTask;
            return new MxbCreationInfo(creator, taskName);
        }

        /// <summary>
        /// Keeps the order of the option items, which is the order in which tasks are generated.
        /// </summary>
        private DaqTemplateTestProjectWizardItem[] GetSelectedItems()
        {
            List<DaqTemplateTestProjectWizardItem> list = new List<DaqTemplateTestProjectWizardItem>();
            foreach (DaqTemplateTestProjectWizardItem item in this.Options.GetItems())
            {
                if (item.Selected)
                {
                    list.Add(item);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// For example, task "Voltage" gives the base name "VoltageForm", which is then turned into
        /// a file name for the project language.
        /// </summary>
        private string GetTestFormName(string taskName)
        {
            ParameterCheck.ValidateNotEmpty(taskName, "taskName");
            string baseName = string.Format(CultureInfo.InvariantCulture, "{0}{1}", taskName, TestFormSuffix);
            return WizardUtility.GetFullFileName(this.ProjectLanguage, baseName);
        }

        /// <summary>
        /// Reports the exception through the base handler as a standard error with the contact
        /// resource text.
        /// </summary>
        protected void HandleException(Exception e)
        {
            ParameterCheck.NoValidation(e, "e");
            base.HandleException(e, PublicResources.ContactNationalInstruments, ErrorType.StandardError);
        }

        /// <summary>
        /// Tasks are generated only after the base class has processed the new project.
        /// </summary>
        public override void ProjectFinishedGenerating(Project project)
        {
            base.ProjectFinishedGenerating(project);
            this.AddSelectedTasks(project);
        }

        /// <summary>
        /// Failures in base start-up or in the options dialog are reported, and the wizard is
        /// cancelled.
        /// </summary>
        protected override void RunStarted()
        {
            try
            {
                base.RunStarted();
                this.RunTemplateTestProjectWizard();
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
                WizardUtility.CancelWizard();
            }
        }

        private void RunTemplateTestProjectWizard()
        {
            using (DaqTemplateTestProjectWizardForm form = new DaqTemplateTestProjectWizardForm(this.Options))
            {
                DialogResult result = this.ShowDialog(form);
                // Cancel, closing the dialog, or any other non-OK result cancels the whole wizard.
                if (result != DialogResult.OK)
                {
                    WizardUtility.CancelWizard();
                }
            }
        }

        /// <summary>
        /// Show returns immediately, so generation proceeds while the progress form stays visible.
        /// The form is owned by the Visual Studio window when the shell service is present.
        /// </summary>
        private void ShowModelessDialog(Form form)
        {
            ParameterCheck.ValidateNotNull<Form>(form, "form");
            IMsShell service = base.GetService(typeof(IMsShell)) as IMsShell;
            if (service != null)
            {
                form.Show(service.VisualStudioWindow);
            }
            else
            {
                form.Show();
            }
        }

        private DialogResult ShowDialog(Form form)
        {
            ParameterCheck.ValidateNotNull<Form>(form, "form");
            // Cancel is only a starting value; both branches overwrite it with the dialog's actual
            // result.
            DialogResult result = DialogResult.Cancel;
            IMsShell service = base.GetService(typeof(IMsShell)) as IMsShell;
            if (service != null)
            {
                result = form.ShowDialog(service.VisualStudioWindow);
            }
            else
            {
                result = form.ShowDialog();
            }
            return result;
        }

        /// <summary>
        /// Compares base.Language ignoring case in the current culture. Any value other than
        /// "CSharp" or "VisualBasic" yields Unknown.
        /// </summary>
        internal ProjectLanguage ProjectLanguage
        {
            get
            {
                ProjectLanguage projectLanguage = ProjectLanguage.Unknown;
                string language = base.Language;
                if (string.Compare(language, "CSharp", true) == 0)
                {
                    return ProjectLanguage.CSharp;
                }
                if (string.Compare(language, "VisualBasic", true) == 0)
                {
                    projectLanguage = ProjectLanguage.VisualBasic;
                }
                return projectLanguage;
            }
        }

        private DaqTemplateTestProjectWizardOptions Options =>
            this._options;
    }
}
