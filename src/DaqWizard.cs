/*
 * Runs a Visual Studio template wizard that first checks a license and then shows a one-step
 * dialog for choosing a component. The step writes the chosen creation info into a dictionary
 * shared with RunAddDaqComponentWizard, which reads it once the dialog closes. SetMxbContents then
 * turns that choice into text for the $mxbcontent$ token. ReplaceEvalComment fills $evalcomment$
 * with an empty string or a comment in the project's language. Any exception raised after the
 * license check is shown in an error dialog and the wizard is cancelled. Derived classes supply
 * Action and DaqWizardType and can call the static AddReferences helper, which adds the newest
 * matching assemblies to a project.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TemplateWizard;

using EnvDTE;
using NationalInstruments.DAQmx.ComponentModel;
using NationalInstruments.DAQmx.ComponentModel.Design;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces85;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.Msl;
using NationalInstruments.MeasurementStudio.WizardFramework;
using Microsoft.Win32;
using VSLangProj;
using VSLangProj80;
using ProjectType = NationalInstruments.MeasurementStudio.Interfaces80.ProjectType;

namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    /// <summary>
    /// The entry point to the wizards.
    /// </summary>
    public abstract class DaqWizard : WizardFramework.Wizard
    {
        #region Member Variables
        private const string PathValueName = "Path";
        private const string SupportedPlatformsValueName = "SupportedPlatforms";
        private const string PlatformTargetProperty = "PlatformTarget";
        private const string PlatformTargetX86Value = "x86";
        #endregion
        #region Constructors
        /// <summary>
        /// Constructs a new <see cref="DaqWizard"/> instance.
        /// </summary>
        protected DaqWizard()
            : base()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the action.
        /// </summary>
        protected abstract string Action
        {
            get;
        }

        /// <summary>
        /// Returns the wizard type.
        /// </summary>
        internal abstract DaqWizardType DaqWizardType
        {
            // This value is passed to the component creator, and SetEvaluationComment uses it to
            // decide whether the language comes from the template or from the open project.
            get;
        }

        /// <summary>
        /// Gets the template wizard's project language.
        /// </summary>
        internal ProjectLanguage ProjectLanguage
        {
            get
            {
                // The template's Language string is compared without regard to case, so "csharp"
                // maps to CSharp. Any value other than the two known names throws, so Unknown is
                // never actually returned.
                var projectLanguage = ProjectLanguage.Unknown;
                if (string.Compare(Language, "CSharp", true) == 0)
                {
                    projectLanguage = ProjectLanguage.CSharp;
                }
                else if (string.Compare(Language, "VisualBasic", true) == 0)
                {
                    projectLanguage = ProjectLanguage.VisualBasic;
                }
                else
                {
                    throw ExceptionBuilder.LanguageNotSupported();
                }
                return projectLanguage;
            }
        }

        private ProjectType AddItemProjectType
        {
            get
            {
                // For add-item wizards the language comes from the project helper service rather
                // than from the template, and only C# and Visual Basic projects are accepted.
                var projectType = GetService<IMsProjectHelper>().ProjectType;
                if (projectType != ProjectType.CSharp && projectType != ProjectType.VisualBasic)
                {
                    throw ExceptionBuilder.LanguageNotSupported();
                }
                return projectType;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Run wizard started is executed at the start of the wizard.
        /// </summary>
        protected override void RunStarted()
        {

            // The license check sits outside the try block, so the cancellation it throws is not
            // caught below and reported as an error.
            using (var licenseManager = new LicenseManager(this, false))
            {
                if (!licenseManager.CheckLicenseAndShowDialog(LicensedEdition.LibraryStandardNetwork))
                {
                    // cancel the wizard if not licensed
                    throw new WizardCancelledException();
                }
            }

            // Failures from base setup, the dialog or parsing its result are all caught here: they
            // are shown to the user, and the wizard is then cancelled.
            try
            {
                base.RunStarted();
                RunAddDaqComponentWizard();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                WizardUtility.CancelWizard();
            }
        }

        /// <summary>
        /// Handles the exception and show the error dialog.
        /// </summary>
        protected void HandleException(Exception e)
        {
            ParameterCheck.NoValidation(e, "e");
            // Every error routed through this overload carries the same contact message and is
            // shown as an Error.
            HandleException(e, PublicResources.ContactNationalInstruments, ErrorType.Error);
        }

        #endregion

        #region Helper Methods

        private void RunAddDaqComponentWizard()
        {
            // The dialog step fills this dictionary under Settings.CreationInfo, and this method
            // reads it back after the dialog closes.
            var wizardSettings = new Dictionary<string, object>();
            var wizardSteps = new List<WizardStep>();
            wizardSteps.Add(new AddDaqComponentWizardStep(this, wizardSettings, DesignUtility.NIDAQmxIntegrationHelpFileName, "netdaqcompaddnewitem.html"));

            using (var wizardDialog = new WizardDialog(this, Resources.AddComponentWizardDialogTitle, wizardSteps))
            {
                HandleReturnValue(wizardDialog.ShowDialog());
            }

            // parse the component selection control results
            if (!wizardSettings.ContainsKey(Settings.CreationInfo))
            {
                // A missing key or a value of the wrong type throws, and RunStarted turns either
                // case into an error dialog plus cancellation.
                throw ExceptionBuilder.WizardSettingsDoesNotContainExpectedEntry();
            }
            var creationInfo = wizardSettings[Settings.CreationInfo] as MxbCreationInfo;
            if (creationInfo == null)
            {
                throw ExceptionBuilder.WizardSettingIsIncorrectType();
            }

            SetMxbContents(creationInfo);
        }

        internal void SetMxbContents(MxbCreationInfo creationInfo)
        {
            ParameterCheck.ValidateNotNull(creationInfo, "creationInfo");

            // The creator builds the content from this wizard as a service provider, the wizard
            // type and the chosen name. A null or empty result is treated as a cancelled component
            // wizard.
            string mxbContents = creationInfo.Creator.GetMxbContents(this, DaqWizardType, creationInfo.Name);
            if (string.IsNullOrEmpty(mxbContents))
            {
                // the component wizard was cancelled
                HandleReturnValue(wizardResult.wizardResultCancel);
            }
            
            // Storing the value under the $mxbcontent$ key makes the template engine put the
            // generated content wherever that token appears.
            ReplacementsDictionary[ReplacementParameter.MxbContent] = mxbContents.ToString();
            
            // This runs last so the evaluation token is always set after the content token.
            ReplaceEvalComment();
        }

        /// <summary>
        /// Replaces the $evalcomment$ with the appropriate comment if the user has an evaluation copy.
        /// </summary>
        protected void ReplaceEvalComment()
        {
            // Defaulting to empty makes the token disappear from generated code whenever no
            // evaluation comment applies.
            ReplacementsDictionary[ReplacementParameter.EvalComment] = String.Empty;
            IMsProduct msProduct = null;
            // Failures while getting the services are swallowed, so msProduct stays null when its
            // lookup fails and the beta check below is used instead.
            try
            {
                msProduct = GetService<IMsProduct>();
                var msProduct2 = GetService<IMsProduct2>();
            }
            catch
            {
            }

            // When IMsProduct is available, only its installed edition is checked against two
            // fixed identifiers. The beta flag is consulted only when IMsProduct is unavailable.
            if (msProduct != null)
            {
                if (msProduct.EditionInstalled == "{714F7501-0755-4723-8436-0C7A80B4E235}" || msProduct.EditionInstalled == "{3258C990-7FA5-4369-9B08-26F133DCC4E5}")
                {
                    SetEvaluationComment();
                }
                else
                {
                    // not evaluation don't bother checking for beta
                    return;
                }
            }
            else
            {
                // Here a service failure, or any exception from SetEvaluationComment, is
                // swallowed, so $evalcomment$ stays empty.
                try
                {

                    IMsProduct2 msProduct2 = GetService<IMsProduct2>();
                    if (msProduct2 != null)
                    {
                        if (msProduct2.Beta)
                        {
                            SetEvaluationComment();
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                catch
                {
                }


            }
        }

        /// <summary>
        /// Determines based on project type what to replace evalcomment in code with.
        /// </summary>
        private void SetEvaluationComment()
        {
            // Wizard types other than Project and AddItem leave the token empty. The else branches
            // are reached only for Visual Basic, because both language properties throw for any
            // other language.
            if (DaqWizardType == DaqWizardType.Project)
            {
                if (ProjectLanguage == ProjectLanguage.CSharp)
                {
                    ReplacementsDictionary[ReplacementParameter.EvalComment] = Resources.EvaluationCommentCSharp;
                }
                else
                {
                    ReplacementsDictionary[ReplacementParameter.EvalComment] = Resources.EvaluationCommentVisualBasic;
                }
            }
            else if (DaqWizardType == DaqWizardType.AddItem)
            {
                if (AddItemProjectType == ProjectType.CSharp)
                {
                    ReplacementsDictionary[ReplacementParameter.EvalComment] = Resources.EvaluationCommentCSharp;
                }
                else
                {
                    ReplacementsDictionary[ReplacementParameter.EvalComment] = Resources.EvaluationCommentVisualBasic;
                }
            }
        }

        /// <summary>
        /// For each listed library file, the highest-versioned component targeting .NET 4.5 is
        /// chosen, with .NET 4.0 as the fallback. Its assembly is then added as a reference unless
        /// the project already has one.
        /// </summary>
        protected static void AddReferences(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            VSProject vsProject = project.Object as VSProject;
            if (vsProject == null)
            {
                throw ExceptionBuilder.FailedToAddProjectReferences();
            }

            // Each name is matched as a substring of a component's MslPath, not compared with the
            // full path.
            string[] assemblyMslNames =  new string[]
                {"NationalInstruments.Common.msl",
                "NationalInstruments.DAQmx.msl",
                "NationalInstruments.DAQmx.ComponentModel.msl",
                "NationalInstruments.UI.msl",
                "NationalInstruments.UI.WindowsForms.msl"};

            // Install paths found in the registry are searched for library description files,
            // which are then deserialized into component records.
            var dotNetComponents = MStudioLibrary.Deserialize(MStudioLibrary.Search(AssemblyRegistrySearch.SearchRegistryForPaths().Select(assemblyLocation => assemblyLocation.Path)));

            // Sorting by assembly version in descending order makes FirstOrDefault below return
            // the newest match. For example, 4.5 components at versions 15.0 and 17.0 for the same
            // file yield the 17.0 path.
            var highestNet40Components = dotNetComponents.Where(
                dotNetComponent => dotNetComponent.Assembly.TargetFrameworkVersion.Equals(new Version("4.0"))).OrderByDescending(dotNetComponent => dotNetComponent.Assembly.AssemblyName.Version);

            var highestNet45Components = dotNetComponents.Where(
                dotNetComponent => dotNetComponent.Assembly.TargetFrameworkVersion.Equals(new Version("4.5"))).OrderByDescending(dotNetComponent => dotNetComponent.Assembly.AssemblyName.Version);
            
            foreach (var mslFileName in assemblyMslNames)
            {                
                // A null or empty result for .NET 4.5 falls back to the .NET 4.0 list.
                var assemblyPath = highestNet45Components.Where(dotNetComponent => dotNetComponent.MslPath.Contains(mslFileName)).Select(dotNetComponent => dotNetComponent.Assembly.Path).FirstOrDefault();
                if (string.IsNullOrEmpty(assemblyPath))
                {
                    assemblyPath = highestNet40Components.Where(dotNetComponent => dotNetComponent.MslPath.Contains(mslFileName)).Select(dotNetComponent => dotNetComponent.Assembly.Path).FirstOrDefault();
                }

                // A file that is not found on disk is skipped. The duplicate check uses the file
                // name without its extension, so a path ending in Foo.Bar.dll is looked up as
                // "Foo.Bar".
                if (assemblyPath != null && File.Exists(assemblyPath))
                {
                    // add reference
                    string aliasName = Path.GetFileNameWithoutExtension(assemblyPath);

                    // check if project already has reference
                    if (vsProject.References.Find(aliasName) == null)
                    {
                        // The new reference is cast to Reference3 so that CopyLocal can be turned
                        // off, which keeps the assembly from being copied into the build output.
                        var reference = vsProject.References.Add(assemblyPath) as Reference3;

                        if (mslFileName != null)
                        {
                            reference.CopyLocal = false;
                        }
                    }
                }
            }
        }

        #region Static Classes

        /// <summary>
        /// These are the tokens in the template files that the wizard's replacement dictionary
        /// fills.
        /// </summary>
        private static class ReplacementParameter
        {
            public const string MxbContent = "$mxbcontent$";
            public const string EvalComment = "$evalcomment$";
        }

        private static class Settings
        {
            /// <summary>
            /// This is the key that connects the dialog step's SaveWizardSettings with
            /// RunAddDaqComponentWizard.
            /// </summary>
            public const string CreationInfo = "CreationInfo";
        }

        #endregion

        #region Add Component Wizard Step Classes

        /// <summary>
        /// This is the single page of the add-component dialog, whose only job is to capture the
        /// chosen creation info.
        /// </summary>
        private class AddDaqComponentWizardStep : WizardStep
        {
            public AddDaqComponentWizardStep(IServiceProvider provider, Dictionary<string, object> wizardSettings, string helpFileName, string helpKeyword)
                : base(provider, wizardSettings, helpFileName, helpKeyword)
            {
                ParameterCheck.NoValidation(provider, "provider");
                ParameterCheck.NoValidation(wizardSettings, "wizardSettings");
                ParameterCheck.NoValidation(helpFileName, "helpFileName");
                ParameterCheck.NoValidation(helpKeyword, "helpKeyword");
            }

            public override WizardStepControl CreateControl()
            {

                // ComponentSelectionControl later reads this control back from Control and throws
                // if its type differs.
                return new DaqAddComponentWizardStepControl();
            }

            #region Properties
            /// <summary>
            /// Gets the wizard step's description.
            /// </summary>
            public override string Description
            {
                get
                {
                    return Resources.AddComponentWizardDescription;
                }
            }

            /// <summary>
            /// Gets the wizard step's title.
            /// </summary>
            public override string Title
            {
                get
                {
                    return Resources.AddComponentWizardTitle;
                }
            }

            /// <summary>
            /// Returns the <see cref="DaqAddComponentWizardStepControl"/> that is the UI of this
            /// wizard step.
            /// </summary>
            private DaqAddComponentWizardStepControl ComponentSelectionControl
            {
                get
                {
                    // A mismatch throws instead of returning null, so SaveWizardSettings never
                    // stores a value taken from a missing control.
                    var control = Control as DaqAddComponentWizardStepControl;
                    if (control == null)
                    {
                        throw ExceptionBuilder.WizardControlIsNotExpectedControlType();
                    }

                    return control;
                }
            }
            #endregion

            public override void BeforeShow()
            {
                // The dialog has only one step, so the Back and Next buttons are hidden.
                WizardDialog.WizardBackButton.Visible = false;
                WizardDialog.WizardNextButton.Visible = false;
            }

            /// <summary>
            /// Save the wizard settings.
            /// </summary>
            public override void SaveWizardSettings()
            {
                // The stored value may be null or of any type, and RunAddDaqComponentWizard checks
                // it after the dialog closes.
                WizardSettings[Settings.CreationInfo] = ComponentSelectionControl.CreationInfo;
            }


        }

        #endregion
        #endregion
      }
}
