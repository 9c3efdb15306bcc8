/*
 * Checks the task picker form. It lists the saved tasks Temperature and Voltage, keeps OK disabled
 * until at least one is checked, and copies each check into the options' Selected flags. Select
 * All and Deselect All change every item at once and update OK by the same rule.
 */
namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard.Tests
{
    using System.Linq;
    using System.Windows.Forms;
    using Xunit;

    [Collection("Wizards")]
    public class PickerTests : WizardTest
    {
        [Fact]
        public void PickerListsSavedTasksAndEnablesOkOnlyWhenOneIsChecked()
        {
            var options = new DaqTemplateTestProjectWizardOptions();
            using (var form = new DaqTemplateTestProjectWizardForm(options))
            {
                // Showing the form creates its controls before the test reads or changes their
                // state.
                form.Show();
                var list = Support.Find<CheckedListBox>(form, "_lbxMaxItems");
                var ok = Support.Find<Button>(form, "_btnOK");
                Assert.Equal(new[] { "Temperature", "Voltage" }, list.Items.Cast<object>().Select(item => item.ToString()));
                Assert.False(ok.Enabled);

                list.SetItemChecked(1, true);
                Assert.True(ok.Enabled);
                // Checking the second row marks only the second option, so list rows and options
                // share the same order.
                Assert.Equal(new[] { false, true }, options.GetItems().Select(item => item.Selected));

                Support.Find<Button>(form, "_btnSelectAll").PerformClick();
                Assert.All(options.GetItems(), item => Assert.True(item.Selected));
                Support.Find<Button>(form, "_btnDeselectAll").PerformClick();
                Assert.All(options.GetItems(), item => Assert.False(item.Selected));
                // Deselecting everything disables OK again, just as unchecking by hand would.
                Assert.False(ok.Enabled);
            }
        }
    }
}
