namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using VisualStudioStandIn;
    using Xunit;

    // The tests share WinForms, the DAQMX_TASKS variable and the registry.
    [CollectionDefinition("Wizards", DisableParallelization = true)]
    public class WizardsCollection
    {
    }

    /// <summary>
    /// The base of the test classes: the sample saved tasks are the saved tasks.
    /// </summary>
    public abstract class WizardTest
    {
        protected WizardTest()
        {
            // The variable is process-wide, so every test sees the value set by the latest
            // constructor.
            Environment.SetEnvironmentVariable("DAQMX_TASKS", Path.Combine(Support.Root, "stubs", "tasks"));
        }
    }

    internal static class Support
    {
        public static readonly string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);

        public static string Templates => Path.Combine(Root, "templates");

        /// <summary>
        /// For example, ("CSharp", "App") gives Root/templates/CSharp/App/App.vstemplate.
        /// </summary>
        public static string Template(string language, string name) =>
            Path.Combine(Templates, language, name, name + ".vstemplate");

        public static DteStandIn NewDte() => new DteStandIn(Templates);

        /// <summary>
        /// Only builds a unique path; nothing is created on disk.
        /// </summary>
        public static string NewFolder() =>
            Path.Combine(Path.GetTempPath(), "daqwizard-tests", Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Searches all nested controls; throws unless exactly one matches the name, and the cast
        /// throws if it is not a T.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control =>
            (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Runs the action; when it shows a dialog of type T, drives it from the idle loop.
        /// </summary>
        public static void DriveDialog<T>(Action<T> drive, Action run) where T : Form
        {
            // Declared first so the lambda can remove itself.
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    // Removed before driving so the dialog is handled once even if driving raises
                    // more idle events.
                    Application.Idle -= idle;
                    drive(dialog);
                }
            };
            Application.Idle += idle;
            try
            {
                run();
            }
            finally
            {
                // Covers runs where no matching dialog ever became visible.
                Application.Idle -= idle;
            }
        }

        /// <summary>
        /// Moves up one parent per call; trimming the trailing separator makes GetDirectoryName
        /// return the parent rather than the same folder.
        /// </summary>
        private static string FindRoot(string folder) =>
            Directory.Exists(Path.Combine(folder, "templates")) && Directory.Exists(Path.Combine(folder, "stubs")) ? folder : FindRoot(Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar)));
    }
}
