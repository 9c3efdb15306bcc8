// Stand-in for the product's wizard framework: the base class Visual Studio calls the wizards
// through, the wizard step, the licence check (its server is not rebuilt: it always refuses) and
// the error report (written to standard error instead of shown in a dialog).
namespace NationalInstruments.MeasurementStudio.WizardFramework
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using EnvDTE;
    using Microsoft.VisualStudio.TemplateWizard;

    /// <summary>
    /// The base of the wizards: keeps what Visual Studio hands to <see cref="IWizard.RunStarted"/>
    /// and answers services from the automation object.
    /// </summary>
    public abstract class Wizard : IWizard, IServiceProvider
    {
        private object _automationObject;
        private object[] _customParams;

        protected Dictionary<string, string> ReplacementsDictionary { get; private set; }

        /// <summary>
        /// The ProjectType of the template being expanded (CSharp or VisualBasic).
        /// </summary>
        public string Language =>
            XDocument.Load((string)_customParams[0]).Descendants().First(element => element.Name.LocalName == "ProjectType").Value;

        void IWizard.RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
        {
            _automationObject = automationObject;
            ReplacementsDictionary = replacementsDictionary;
            _customParams = customParams;
            RunStarted();
        }

        protected virtual void RunStarted()
        {
        }

        public virtual void ProjectFinishedGenerating(Project project)
        {
        }

        public virtual void ProjectItemFinishedGenerating(ProjectItem projectItem)
        {
        }

        public virtual bool ShouldAddProjectItem(string filePath) => true;

        public virtual void BeforeOpeningFile(ProjectItem projectItem)
        {
        }

        public virtual void RunFinished()
        {
        }

        /// <summary>
        /// The automation object when it is of the type, else the service it provides, else null.
        /// </summary>
        public object GetService(Type serviceType) =>
            serviceType.IsInstanceOfType(_automationObject) ? _automationObject : (_automationObject as IServiceProvider)?.GetService(serviceType);

        public T GetService<T>() where T : class =>
            GetService(typeof(T)) as T ?? throw new InvalidOperationException("The service " + typeof(T).Name + " is not available.");

        /// <summary>
        /// Stops the template when a dialog was cancelled or backed out of.
        /// </summary>
        protected void HandleReturnValue(wizardResult result)
        {
            if (result == wizardResult.wizardResultCancel)
            {
                throw new WizardCancelledException();
            }
            if (result == wizardResult.wizardResultBackOut)
            {
                throw new WizardBackoutException();
            }
        }

        /// <summary>
        /// Reports the error; the stand-in writes it to standard error so that no run blocks on a dialog.
        /// </summary>
        protected void HandleException(Exception e, string contact, ErrorType errorType)
        {
            Console.Error.WriteLine("{0}: {1}: {2}{3}{4}", errorType, e.GetType().FullName, e.Message, Environment.NewLine, contact);
        }
    }

    /// <summary>
    /// One page of a <see cref="WizardDialog"/>.
    /// </summary>
    public abstract class WizardStep
    {
        protected WizardStep(IServiceProvider provider, Dictionary<string, object> wizardSettings, string helpFileName, string helpKeyword)
        {
            WizardSettings = wizardSettings;
        }

        public WizardStepControl Control { get; internal set; }

        public WizardDialog WizardDialog { get; internal set; }

        protected Dictionary<string, object> WizardSettings { get; }

        public abstract string Title { get; }

        public abstract string Description { get; }

        public abstract WizardStepControl CreateControl();

        /// <summary>
        /// Called each time the step is shown.
        /// </summary>
        public virtual void BeforeShow()
        {
        }

        /// <summary>
        /// Called for every step when the dialog finishes.
        /// </summary>
        public virtual void SaveWizardSettings()
        {
        }
    }

    public class WizardStepControl : UserControl
    {
    }

    public enum LicensedEdition
    {
        LibraryStandardNetwork
    }

    /// <summary>
    /// The licence check. The licence server is not rebuilt: every check is refused.
    /// </summary>
    public sealed class LicenseManager : IDisposable
    {
        public LicenseManager(object owner, bool showDialogs)
        {
        }

        public bool CheckLicenseAndShowDialog(LicensedEdition edition)
        {
            Console.Error.WriteLine("The licence check for {0} was refused.", edition);
            return false;
        }

        public void Dispose()
        {
        }
    }

    public enum ErrorType
    {
        Error,
        StandardError
    }

    public static class PublicResources
    {
        public const string ContactNationalInstruments = "If the problem persists, contact technical support.";
    }
}
