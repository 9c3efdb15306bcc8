/*
 * Runs after Visual Studio generates a new DAQ application project and finishes it in a fixed
 * sequence. It generates code for the fixed task file, adds references, and builds the project in
 * Debug. It then runs the component designer wizard in project mode against the first
 * DaqComponent-derived class found, targeting the form file for the project language. Any
 * exception in that sequence is passed to the base handler, and the wizard is cancelled.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using EnvDTE;
    using NationalInstruments.DAQmx.ComponentModel;
    using NationalInstruments.DAQmx.ComponentModel.Design;
    using NationalInstruments.MeasurementStudio.WizardFramework;
    using System;

    public class DaqApplicationProjectWizard : DaqWizard
    {
        private const string CSharpFormFileName = "Form1.cs";
        private const string MxbFileName = "DaqTask.mxb";
        private const string VisualBasicFormFileName = "Form1.vb";

        protected override string Action =>
            Resources.ApplicationWizardAction;

        internal override DaqWizardType DaqWizardType =>
            DaqWizardType.Project;

        /// <summary>
        /// Maps the project language to its form file. Any language other than C# or Visual Basic
        /// yields an empty string, and that empty string is still passed on to the component
        /// designer wizard.
        /// </summary>
        private string FormFileName
        {
            get
            {
                string formFileName = string.Empty;
                switch (base.ProjectLanguage)
                {
                    case ProjectLanguage.CSharp:
                        formFileName = CSharpFormFileName;
                        break;

                    case ProjectLanguage.VisualBasic:
                        formFileName = VisualBasicFormFileName;
                        break;
                }
                return formFileName;
            }
        }

        public override void ProjectFinishedGenerating(Project project)
        {
            try
            {
                ParameterCheck.ValidateNotNull<Project>(project, "project");
                base.ProjectFinishedGenerating(project);
                GenerateMxbCode(project);
                DaqWizard.AddReferences(project);
                // The build finishes before the designer wizard looks up DaqComponent-derived
                // class names in the project. The last argument of EnvDTE's BuildProject makes the
                // call wait for the build to finish.
                project.DTE.Solution.SolutionBuild.BuildProject("Debug", project.UniqueName, true);
                this.RunComponentDesignerWizard(project);
            }
            catch (Exception ex)
            {
                base.HandleException(ex);
                WizardUtility.CancelWizard();
            }
        }

        private static void GenerateMxbCode(Project project)
        {
            ParameterCheck.ValidateNotNull<Project>(project, "project");
            WizardUtility.GenerateMxbCode(project, MxbFileName);
        }

        /// <summary>
        /// Throws when the lookup returns null or an empty array. When several derived classes
        /// exist, the first name in the returned array is used.
        /// </summary>
        private static string GetComponentProjectItemType(Project project)
        {
            ParameterCheck.ValidateNotNull<Project>(project, "project");
            string[] derivedClassNamesInProject = DesignUtility.GetDerivedClassNamesInProject(project, typeof(DaqComponent));
            if ((derivedClassNamesInProject == null) || (derivedClassNamesInProject.Length == 0))
            {
                throw ExceptionBuilder.FailedToRetrieveDaqComponentType();
            }
            return derivedClassNamesInProject[0];
        }

        private void RunComponentDesignerWizard(Project project)
        {
            ParameterCheck.ValidateNotNull<Project>(project, "project");
            string componentProjectItemType = GetComponentProjectItemType(project);
            if (componentProjectItemType != null)
            {
                WizardUtility.RunComponentDesignerWizard(project, componentProjectItemType, this.FormFileName, DesignerWizardMode.Project);
            }
        }
    }
}
