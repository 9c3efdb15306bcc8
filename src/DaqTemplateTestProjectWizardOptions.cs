/*
 * Holds the template test wizard's choices: the task items and two flags. Copying the task into
 * the project defaults to true, and generating usage code defaults to false. Each flag setter
 * raises PropertyChanged with its name constant only when the value actually changes, which keeps
 * data-bound check boxes in step. Handlers are kept in an explicit delegate field managed by
 * custom add and remove accessors.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using System;
    using System.ComponentModel;

    internal class DaqTemplateTestProjectWizardOptions : INotifyPropertyChanged
    {
        private const bool DefaultCopyToProjectTask = true;
        private const bool DefaultGenerateComponentUsageCode = false;
        /// <summary>
        /// GetItems returns this same array, so the dialog and the wizard share the item objects.
        /// Selections made in the dialog are seen by the wizard.
        /// </summary>
        private DaqTemplateTestProjectWizardItem[] _items;
        private bool _copyToProjectTask;
        private bool _generateComponentUsageCode;
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// These strings are used both as data-binding member names and as PropertyChanged names,
        /// so they must match the property names exactly.
        /// </summary>
        public const string PropertyCopyToProjectTask = "CopyToProjectTask";
        public const string PropertyGenerateComponentUsageCode = "GenerateComponentUsageCode";

        /// <summary>
        /// Reads the MAX task names when the object is constructed. The wizard builds this object
        /// in a field initializer, so the names are read when the wizard itself is created.
        /// </summary>
        public DaqTemplateTestProjectWizardOptions() : this(DaqTemplateTestProjectWizardItem.GetItems())
        {
        }

        public DaqTemplateTestProjectWizardOptions(DaqTemplateTestProjectWizardItem[] items)
        {
            // An empty array is accepted, and the dialog then shows no tasks.
            ParameterCheck.ValidateNotNull<DaqTemplateTestProjectWizardItem>(items, "items");
            this._items = items;
            this._copyToProjectTask = DefaultCopyToProjectTask;
            this._generateComponentUsageCode = DefaultGenerateComponentUsageCode;
        }

        public DaqTemplateTestProjectWizardItem[] GetItems() => 
            this._items;

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            ParameterCheck.ValidateNotNull<PropertyChangedEventArgs>(e, "e");
            // Nothing is raised when there are no subscribers.
            if (this._propertyChanged != null)
            {
                this._propertyChanged(this, e);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            ParameterCheck.ValidateNotEmpty(propertyName, "propertyName");
            this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        public bool CopyToProjectTask
        {
            get => 
                this._copyToProjectTask;
            set
            {
                // Setting a flag to its current value raises no event. For example, setting
                // CopyToProjectTask to true at its default value does nothing.
                if (this._copyToProjectTask != value)
                {
                    this._copyToProjectTask = value;
                    this.OnPropertyChanged(PropertyCopyToProjectTask);
                }
            }
        }

        public bool GenerateComponentUsageCode
        {
            get => 
                this._generateComponentUsageCode;
            set
            {
                if (this._generateComponentUsageCode != value)
                {
                    this._generateComponentUsageCode = value;
                    this.OnPropertyChanged(PropertyGenerateComponentUsageCode);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Delegate.Combine and Delegate.Remove return new delegate lists; removing a
                // handler that was never added leaves the field unchanged.
                this._propertyChanged = (PropertyChangedEventHandler) Delegate.Combine(this._propertyChanged, value);
            }
            remove
            {
                this._propertyChanged = (PropertyChangedEventHandler) Delegate.Remove(this._propertyChanged, value);
            }
        }
    }
}
