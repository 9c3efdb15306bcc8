// Stand-in for Visual Studio's template wizard interface assembly, which no package registry
// serves: the interface Visual Studio calls a template's wizard through, and the exceptions that
// stop a template.
namespace Microsoft.VisualStudio.TemplateWizard
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using EnvDTE;

    /// <summary>
    /// A template wizard, created and called by Visual Studio while it expands a template.
    /// </summary>
    public interface IWizard
    {
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);

        void ProjectFinishedGenerating(Project project);

        void ProjectItemFinishedGenerating(ProjectItem projectItem);

        bool ShouldAddProjectItem(string filePath);

        void BeforeOpeningFile(ProjectItem projectItem);

        void RunFinished();
    }

    public enum WizardRunKind
    {
        AsNewProject,
        AsNewItem,
        AsMultiProject
    }

    /// <summary>
    /// Thrown by a wizard to cancel the template; Visual Studio then drops it.
    /// </summary>
    [Serializable]
    public class WizardCancelledException : Exception
    {
        public WizardCancelledException()
            : base("The wizard was cancelled.")
        {
        }

        protected WizardCancelledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Thrown by a wizard to go back to the dialog that started the template.
    /// </summary>
    [Serializable]
    public class WizardBackoutException : Exception
    {
        public WizardBackoutException()
            : base("The wizard backed out.")
        {
        }

        protected WizardBackoutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
