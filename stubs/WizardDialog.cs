// Stand-in for the product's wizard framework: the dialog that shows wizard steps.
namespace NationalInstruments.MeasurementStudio.WizardFramework
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using EnvDTE;

    /// <summary>
    /// Shows each step's control under its title and description; Finish saves every step's settings.
    /// </summary>
    public class WizardDialog : Form
    {
        private readonly List<WizardStep> _steps;
        private readonly Label _title = new Label { Dock = DockStyle.Top, Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold), Height = 24 };
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 36 };
        private readonly Panel _page = new Panel { Dock = DockStyle.Fill };
        private int _index;

        public WizardDialog(IServiceProvider provider, string title, List<WizardStep> steps)
        {
            _steps = steps;
            Text = title;
            ClientSize = new Size(460, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var finishButton = new Button { Text = "&Finish" };
            var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.AddRange(new Control[] { cancelButton, finishButton, WizardNextButton, WizardBackButton });
            Controls.AddRange(new Control[] { _page, buttons, _description, _title });
            AcceptButton = finishButton;
            CancelButton = cancelButton;
            WizardBackButton.Click += (sender, e) => ShowStep(_index - 1);
            WizardNextButton.Click += (sender, e) => ShowStep(_index + 1);
            finishButton.Click += (sender, e) =>
            {
                _steps.ForEach(step => step.SaveWizardSettings());
                DialogResult = DialogResult.OK;
            };
            foreach (WizardStep step in _steps)
            {
                step.WizardDialog = this;
                step.Control = step.CreateControl();
                step.Control.Dock = DockStyle.Fill;
            }
            ShowStep(0);
        }

        public Button WizardBackButton { get; } = new Button { Text = "< &Back" };

        public Button WizardNextButton { get; } = new Button { Text = "&Next >" };

        public new wizardResult ShowDialog() =>
            base.ShowDialog() == DialogResult.OK ? wizardResult.wizardResultSuccess : wizardResult.wizardResultCancel;

        private void ShowStep(int index)
        {
            WizardStep step = _steps[index];
            _index = index;
            _title.Text = step.Title;
            _description.Text = step.Description;
            _page.Controls.Clear();
            _page.Controls.Add(step.Control);
            WizardBackButton.Enabled = index > 0;
            WizardNextButton.Enabled = index < _steps.Count - 1;
            step.BeforeShow();
        }
    }
}
