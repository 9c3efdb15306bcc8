/*
 * Factory methods that each build, but do not throw, an exception carrying a fixed message from
 * the resources. The language failure is a NotSupportedException and every other one is an
 * InvalidOperationException, so callers write the throw themselves.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using System;

    /// <summary>
    /// Builds the exceptions the wizards throw, with their messages from the resources.
    /// </summary>
    internal static class ExceptionBuilder
    {
        public static NotSupportedException LanguageNotSupported() =>
            new NotSupportedException(Resources.LanguageNotSupported);

        public static InvalidOperationException WizardSettingsDoesNotContainExpectedEntry() =>
            new InvalidOperationException(Resources.WizardSettingsDoesNotContainExpectedEntry);

        /// <summary>
        /// The add-component dialog test expects this message when the dialog is finished without a
        /// task being picked.
        /// </summary>
        public static InvalidOperationException WizardSettingIsIncorrectType() =>
            new InvalidOperationException(Resources.WizardSettingIsIncorrectType);

        /// <summary>
        /// The references test expects this text on standard error when the project's Object is not
        /// the VSProject.
        /// </summary>
        public static InvalidOperationException FailedToAddProjectReferences() =>
            new InvalidOperationException(Resources.FailedToAddProjectReferences);

        public static InvalidOperationException WizardControlIsNotExpectedControlType() =>
            new InvalidOperationException(Resources.WizardControlIsNotExpectedControlType);

        public static InvalidOperationException FailedToRetrieveDaqComponentType() =>
            new InvalidOperationException(Resources.FailedToRetrieveDaqComponentType);
    }
}
