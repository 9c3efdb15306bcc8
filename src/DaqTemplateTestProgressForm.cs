/*
 * A small fixed dialog that shows which item is being generated and how far generation has got. It
 * stays on top of other windows and has no control box, so it can only be closed from code. It has
 * a "Generating:" caption, a label for the current item and a continuous progress bar.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class DaqTemplateTestProgressForm : Form
    {
        private IContainer components;
        private Label _lblCurrentItem;
        private ProgressBar _prgGenerationProgress;

        public DaqTemplateTestProgressForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the bar's range to 0 through stepCount with a step of 1. For example, with
        /// stepCount 6, six IncrementStep calls fill the bar, and PerformStep never moves past
        /// Maximum.
        /// </summary>
        public DaqTemplateTestProgressForm(int stepCount) : this()
        {
            this._prgGenerationProgress.Minimum = 0;
            this._prgGenerationProgress.Maximum = stepCount;
            this._prgGenerationProgress.Step = 1;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public string CurrentItem
        {
            get => 
                this._lblCurrentItem.Text;
            set
            {
                // Null is rejected, but an empty string is accepted and simply clears the label.
                ParameterCheck.ValidateNotNull(value, "value");
                this._lblCurrentItem.Text = value;
            }
        }

        public void IncrementStep()
        {
            this._prgGenerationProgress.PerformStep();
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
            this._lblCurrentItem = new Label();
            this._prgGenerationProgress = new ProgressBar();
            Label label1 = new Label();
            base.SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new Point(12, 9);
            label1.Name = "label1";
            label1.Size = new Size(62, 13);
            label1.TabIndex = 0;
            label1.Text = "Generating:";
            this._lblCurrentItem.AutoSize = true;
            this._lblCurrentItem.Location = new Point(80, 9);
            this._lblCurrentItem.Name = "_lblCurrentItem";
            this._lblCurrentItem.Size = new Size(0, 13);
            this._lblCurrentItem.TabIndex = 1;
            this._prgGenerationProgress.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this._prgGenerationProgress.Location = new Point(12, 32);
            this._prgGenerationProgress.Name = "_prgGenerationProgress";
            this._prgGenerationProgress.Size = new Size(370, 23);
            this._prgGenerationProgress.Style = ProgressBarStyle.Continuous;
            this._prgGenerationProgress.TabIndex = 2;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(394, 67);
            base.ControlBox = false;
            base.Controls.Add(this._prgGenerationProgress);
            base.Controls.Add(this._lblCurrentItem);
            base.Controls.Add(label1);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "DaqTemplateTestProgressForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "DAQ Template Test Progress";
            base.TopMost = true;
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
