/*
 * Represents one MAX task in the template test wizard: its name and a mutable Selected flag that
 * starts false. GetItems builds one unselected item per MAX task name, in the order the names are
 * returned. ToString returns the name, which is what the dialog's list box displays.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using NationalInstruments.DAQmx.ComponentModel.Design;
    using System.Collections.Generic;

    internal class DaqTemplateTestProjectWizardItem
    {
        private const bool DefaultSelected = false;
        private bool _selected;
        private string _taskName;

        public DaqTemplateTestProjectWizardItem(string taskName)
        {
            // Null is rejected, but an empty name is accepted here; AddTask later rejects empty
            // names.
            ParameterCheck.ValidateNotNull(taskName, "taskName");
            this._taskName = taskName;
            this._selected = DefaultSelected;
        }

        /// <summary>
        /// Duplicate names from MAX produce duplicate items, and no names produce an empty array.
        /// </summary>
        public static DaqTemplateTestProjectWizardItem[] GetItems()
        {
            List<DaqTemplateTestProjectWizardItem> list = new List<DaqTemplateTestProjectWizardItem>();
            string[] maxTaskNames = DaqUtility.GetMaxTaskNames();
            foreach (string taskName in maxTaskNames)
            {
                list.Add(new DaqTemplateTestProjectWizardItem(taskName));
            }
            return list.ToArray();
        }

        public override string ToString() => 
            this.TaskName;

        public bool Selected
        {
            get => 
                this._selected;
            set
            {
                this._selected = value;
            }
        }

        public string TaskName =>
            this._taskName;
    }
}
