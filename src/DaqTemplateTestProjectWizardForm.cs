/*
 * A modal dialog for choosing which MAX tasks to generate and setting two generation options. The
 * two check boxes are data-bound to the option object's flag properties. The list box holds the
 * option's own item objects, so checking an entry sets Selected directly on the items the wizard
 * reads later. OK starts disabled and is enabled only while at least one item is selected. Select
 * All and Deselect All walk through every entry.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class DaqTemplateTestProjectWizardForm : Form
    {
        private IContainer components;
        private Button _btnCancel;
        private Button _btnDeselectAll;
        private Button _btnOK;
        private Button _btnSelectAll;
        private CheckBox _chkCopyToProjectTask;
        private CheckBox _chkGenerateComponentUsageCode;
        private GroupBox _grpMaxTasks;
        private GroupBox _grpOptions;
        /// <summary>
        /// Stays null only when the parameterless constructor is used on its own; the Options
        /// getter then throws.
        /// </summary>
        private DaqTemplateTestProjectWizardOptions _options = null;
        private CheckedListBox _lbxMaxItems;
        private const string PropertyChecked = "Checked";

        public DaqTemplateTestProjectWizardForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() guarantees that the controls exist before InitializeOptionsInterface
        /// binds to them and fills the list.
        /// </summary>
        public DaqTemplateTestProjectWizardForm(DaqTemplateTestProjectWizardOptions options) : this()
        {
            ParameterCheck.ValidateNotNull<DaqTemplateTestProjectWizardOptions>(options, "options");
            this._options = options;
            this.InitializeOptionsInterface();
        }

        /// <summary>
        /// The DialogResult set here is the value ShowDialog returns to the wizard.
        /// </summary>
        private void CloseDialog(DialogResult result)
        {
            base.DialogResult = result;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DaqTemplateTestProjectWizardForm));
            this._grpMaxTasks = new GroupBox();
            this._lbxMaxItems = new CheckedListBox();
            this._btnDeselectAll = new Button();
            this._btnSelectAll = new Button();
            this._btnOK = new Button();
            this._btnCancel = new Button();
            this._chkCopyToProjectTask = new CheckBox();
            this._chkGenerateComponentUsageCode = new CheckBox();
            this._grpOptions = new GroupBox();
            this._grpMaxTasks.SuspendLayout();
            this._grpOptions.SuspendLayout();
            base.SuspendLayout();
            this._grpMaxTasks.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this._grpMaxTasks.Controls.Add(this._lbxMaxItems);
            this._grpMaxTasks.Controls.Add(this._btnDeselectAll);
            this._grpMaxTasks.Controls.Add(this._btnSelectAll);
            this._grpMaxTasks.Location = new Point(12, 12);
            this._grpMaxTasks.Name = "_grpMaxTasks";
            this._grpMaxTasks.Size = new Size(358, 180);
            this._grpMaxTasks.TabIndex = 0;
            this._grpMaxTasks.TabStop = false;
            this._grpMaxTasks.Text = "MAX Tasks";
            this._lbxMaxItems.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this._lbxMaxItems.CheckOnClick = true;
            this._lbxMaxItems.Location = new Point(6, 19);
            this._lbxMaxItems.Name = "_lbxMaxItems";
            this._lbxMaxItems.Size = new Size(346, 124);
            this._lbxMaxItems.TabIndex = 3;
            this._lbxMaxItems.ItemCheck += new ItemCheckEventHandler(this.OnLbxMaxItemsItemCheck);
            this._btnDeselectAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this._btnDeselectAll.Location = new Point(277, 151);
            this._btnDeselectAll.Name = "_btnDeselectAll";
            this._btnDeselectAll.Size = new Size(75, 23);
            this._btnDeselectAll.TabIndex = 2;
            this._btnDeselectAll.Text = "&Deselect All";
            this._btnDeselectAll.UseVisualStyleBackColor = true;
            this._btnDeselectAll.Click += new EventHandler(this.OnBtnDeselectAllClick);
            this._btnSelectAll.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this._btnSelectAll.Location = new Point(196, 151);
            this._btnSelectAll.Name = "_btnSelectAll";
            this._btnSelectAll.Size = new Size(75, 23);
            this._btnSelectAll.TabIndex = 1;
            this._btnSelectAll.Text = "&Select All";
            this._btnSelectAll.UseVisualStyleBackColor = true;
            this._btnSelectAll.Click += new EventHandler(this.OnBtnSelectAllClick);
            this._btnOK.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this._btnOK.Enabled = false;
            this._btnOK.Location = new Point(214, 271);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new Size(75, 23);
            this._btnOK.TabIndex = 2;
            this._btnOK.Text = "&OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new EventHandler(this.OnBtnOkClick);
            this._btnCancel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.Location = new Point(295, 271);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new Size(75, 23);
            this._btnCancel.TabIndex = 3;
            this._btnCancel.Text = "&Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new EventHandler(this.OnBtnCancelClick);
            this._chkCopyToProjectTask.AutoSize = true;
            this._chkCopyToProjectTask.Location = new Point(6, 19);
            this._chkCopyToProjectTask.Name = "_chkCopyToProjectTask";
            this._chkCopyToProjectTask.Size = new Size(146, 17);
            this._chkCopyToProjectTask.TabIndex = 0;
            this._chkCopyToProjectTask.Text = "C&opy task to project task.";
            this._chkCopyToProjectTask.UseVisualStyleBackColor = true;
            this._chkGenerateComponentUsageCode.AutoSize = true;
            this._chkGenerateComponentUsageCode.Location = new Point(6, 42);
            this._chkGenerateComponentUsageCode.Name = "_chkGenerateComponentUsageCode";
            this._chkGenerateComponentUsageCode.Size = new Size(188, 17);
            this._chkGenerateComponentUsageCode.TabIndex = 3;
            this._chkGenerateComponentUsageCode.Text = "Generate component &usage code.";
            this._chkGenerateComponentUsageCode.UseVisualStyleBackColor = true;
            this._grpOptions.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this._grpOptions.Controls.Add(this._chkGenerateComponentUsageCode);
            this._grpOptions.Controls.Add(this._chkCopyToProjectTask);
            this._grpOptions.Location = new Point(12, 198);
            this._grpOptions.Name = "_grpOptions";
            this._grpOptions.Size = new Size(358, 67);
            this._grpOptions.TabIndex = 1;
            this._grpOptions.TabStop = false;
            this._grpOptions.Text = "Options";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(382, 306);
            base.Controls.Add(this._btnCancel);
            base.Controls.Add(this._btnOK);
            base.Controls.Add(this._grpOptions);
            base.Controls.Add(this._grpMaxTasks);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DaqTemplateTestProjectWizardForm";
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DAQ Template Test Project";
            this._grpMaxTasks.ResumeLayout(false);
            this._grpOptions.ResumeLayout(false);
            this._grpOptions.PerformLayout();
            base.ResumeLayout(false);
        }

        private void InitializeOptionsInterface()
        {
            // The property-name constants must match the option property names exactly. Because
            // the options raise PropertyChanged, each check box also refreshes when the underlying
            // value changes.
            this._chkCopyToProjectTask.DataBindings.Add(PropertyChecked, this.Options, DaqTemplateTestProjectWizardOptions.PropertyCopyToProjectTask);
            this._chkGenerateComponentUsageCode.DataBindings.Add(PropertyChecked, this.Options, DaqTemplateTestProjectWizardOptions.PropertyGenerateComponentUsageCode);
            foreach (DaqTemplateTestProjectWizardItem item in this.Options.GetItems())
            {
                // Items are added as objects, and the list displays each one through its ToString,
                // which returns the task name.
                this._lbxMaxItems.Items.Add(item);
            }
        }

        private void OnBtnCancelClick(object sender, EventArgs e)
        {
            this.CloseDialog(DialogResult.Cancel);
        }

        private void OnBtnDeselectAllClick(object sender, EventArgs e)
        {
            this.SelectMaxItems(false);
        }

        private void OnBtnOkClick(object sender, EventArgs e)
        {
            this.CloseDialog(DialogResult.OK);
        }

        private void OnBtnSelectAllClick(object sender, EventArgs e)
        {
            this.SelectMaxItems(true);
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so the new state is taken from NewValue
        /// rather than from the list.
        /// </summary>
        private void OnLbxMaxItemsItemCheck(object sender, ItemCheckEventArgs e)
        {
            bool selected = e.NewValue == CheckState.Checked;
            this.SelectMaxItem(e.Index, selected);
        }

        private void SelectMaxItem(int index, bool selected)
        {
            // Assumes that every list entry is a DaqTemplateTestProjectWizardItem, as added in
            // InitializeOptionsInterface.
            DaqTemplateTestProjectWizardItem item = this._lbxMaxItems.Items[index] as DaqTemplateTestProjectWizardItem;
            item.Selected = selected;
            // Scans all entries after each change so that OK is enabled exactly when at least one
            // item is selected.
            bool anySelected = false;
            foreach (object listItem in this._lbxMaxItems.Items)
            {
                DaqTemplateTestProjectWizardItem maxItem = listItem as DaqTemplateTestProjectWizardItem;
                if ((maxItem != null) && maxItem.Selected)
                {
                    anySelected = true;
                    break;
                }
            }
            this._btnOK.Enabled = anySelected;
        }

        /// <summary>
        /// SetItemChecked raises ItemCheck when the state changes, which calls SelectMaxItem again
        /// with the same value. Either way, the item and the OK button end up in the same state.
        /// </summary>
        private void SelectMaxItems(bool selected)
        {
            for (int i = 0; i < this._lbxMaxItems.Items.Count; i++)
            {
                this.SelectMaxItem(i, selected);
                this._lbxMaxItems.SetItemChecked(i, selected);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when no options object was supplied.
        /// </summary>
        private DaqTemplateTestProjectWizardOptions Options
        {
            get
            {
                if (this._options == null)
                {
                    throw new InvalidOperationException(Resources.TemplateTestProjectWizardOptionsNull);
                }
                return this._options;
            }
        }
    }
}
