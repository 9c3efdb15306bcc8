// Stand-in for the product's DAQ component model: the component base class, the saved tasks
// (one <task name>.xml file a task in the folder the DAQMX_TASKS environment variable names), the
// task files (.mxb) made from them, and the add-component wizard step's control.
namespace NationalInstruments.DAQmx.ComponentModel
{
    using System.ComponentModel;

    /// <summary>
    /// The base of the component classes generated from task files.
    /// </summary>
    public class DaqComponent : Component
    {
    }
}

namespace NationalInstruments.DAQmx.ComponentModel.Design
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using NationalInstruments.MeasurementStudio.WizardFramework;

    public enum DaqWizardType
    {
        Project,
        AddItem
    }

    public enum DesignerWizardMode
    {
        Project,
        UsageCode
    }

    public static class DaqUtility
    {
        public const string TasksVariable = "DAQMX_TASKS";

        /// <summary>
        /// The saved tasks' names, sorted; none when the variable or its folder is missing.
        /// </summary>
        public static string[] GetMaxTaskNames()
        {
            string folder = Environment.GetEnvironmentVariable(TasksVariable);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetFiles(folder, "*.xml").Select(Path.GetFileNameWithoutExtension).OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        internal static string GetMaxTaskFile(string taskName)
        {
            string file = Path.Combine(Environment.GetEnvironmentVariable(TasksVariable) ?? string.Empty, taskName + ".xml");
            if (!GetMaxTaskNames().Contains(taskName))
            {
                throw new ArgumentException("No saved task is named '" + taskName + "'.", nameof(taskName));
            }
            return file;
        }
    }

    /// <summary>
    /// How a task file is made from a saved task: a copy of it, or a reference to it.
    /// </summary>
    public sealed class MxbCreator
    {
        public static readonly MxbCreator CopyOfMaxTask = new MxbCreator(true);
        public static readonly MxbCreator ReferenceToMaxTask = new MxbCreator(false);
        private readonly bool _copy;

        private MxbCreator(bool copy)
        {
            _copy = copy;
        }

        /// <summary>
        /// The task file's text: the saved task's XML inside an MxbFile element, or a TaskReference.
        /// </summary>
        public string GetMxbContents(IServiceProvider provider, DaqWizardType wizardType, string taskName)
        {
            string file = DaqUtility.GetMaxTaskFile(taskName);
            XElement contents = _copy
                ? new XElement("MxbFile", new XAttribute("Name", taskName), XElement.Load(file))
                : new XElement("TaskReference", new XAttribute("Name", taskName));
            return contents.ToString();
        }
    }

    public class MxbCreationInfo
    {
        public MxbCreationInfo(MxbCreator creator, string name)
        {
            Creator = creator;
            Name = name;
        }

        public MxbCreator Creator { get; }

        /// <summary>
        /// The saved task's name.
        /// </summary>
        public string Name { get; }
    }

    /// <summary>
    /// Lists the saved tasks and asks whether the project copies or references the picked one.
    /// </summary>
    public class DaqAddComponentWizardStepControl : WizardStepControl
    {
        private readonly ListBox _tasks = new ListBox { Name = "_tasks", Dock = DockStyle.Fill };
        private readonly RadioButton _copy = new RadioButton { Name = "_copy", Text = "&Copy the task into the project", Checked = true, Dock = DockStyle.Top };
        private readonly RadioButton _reference = new RadioButton { Name = "_reference", Text = "&Reference the task", Dock = DockStyle.Top };

        public DaqAddComponentWizardStepControl()
        {
            _tasks.Items.AddRange(DaqUtility.GetMaxTaskNames());
            Controls.AddRange(new Control[] { _tasks, _reference, _copy });
        }

        /// <summary>
        /// The picked task with the chosen creator; null when no task is picked.
        /// </summary>
        public MxbCreationInfo CreationInfo =>
            _tasks.SelectedItem == null ? null : new MxbCreationInfo(_copy.Checked ? MxbCreator.CopyOfMaxTask : MxbCreator.ReferenceToMaxTask, (string)_tasks.SelectedItem);
    }
}
