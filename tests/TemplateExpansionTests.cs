namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard.Tests
{
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.VisualStudio.TemplateWizard;
    using VisualStudioStandIn;
    using Xunit;

    [Collection("Wizards")]
    public class TemplateExpansionTests : WizardTest
    {
        private static ProjectStandIn CreateTestProject(DteStandIn dte, string language, bool copy, bool usageCode)
        {
            ProjectStandIn project = null;
            // The first lambda fills in the wizard form and presses OK. The second starts the
            // expansion that shows the form, and its result is captured in project so it can be
            // returned after DriveDialog completes.
            Support.DriveDialog<DaqTemplateTestProjectWizardForm>(
                form =>
                {
                    // The first two list items are checked; the tests expect exactly two tasks,
                    // Temperature and Voltage.
                    Support.Find<CheckedListBox>(form, "_lbxMaxItems").SetItemChecked(0, true);
                    Support.Find<CheckedListBox>(form, "_lbxMaxItems").SetItemChecked(1, true);
                    Support.Find<CheckBox>(form, "_chkCopyToProjectTask").Checked = copy;
                    Support.Find<CheckBox>(form, "_chkGenerateComponentUsageCode").Checked = usageCode;
                    Support.Find<Button>(form, "_btnOK").PerformClick();
                },
                () => project = TemplateExpander.CreateProject(dte, Support.Template(language, "DaqTemplateTest"), Support.NewFolder(), "MyTests"));
            return project;
        }

        [Fact]
        public void TemplateTestProjectInCSharpCopiesTasksAndAddsUsageForms()
        {
            DteStandIn dte = Support.NewDte();
            ProjectStandIn project = CreateTestProject(dte, "CSharp", true, true);

            foreach (string task in new[] { "Temperature", "Voltage" })
            {
                ProjectItemStandIn mxb = project.Items.Find(task + ".mxb");
                Assert.Contains("<MxbFile Name=\"" + task + "\">", File.ReadAllText(mxb.FilePath));
                Assert.Contains("<Channel ", File.ReadAllText(mxb.FilePath));
                Assert.Contains(Resources.EvaluationCommentCSharp, File.ReadAllText(mxb.Items.Find(task + ".cs").FilePath));
                Assert.Contains("class " + task + "Component : NationalInstruments.DAQmx.ComponentModel.DaqComponent", File.ReadAllText(mxb.Items.Find(task + ".Designer.cs").FilePath));
                ProjectItemStandIn form = project.Items.Find(task + "Form.cs");
                // The usage file is nested under its form item, e.g.
                // TemperatureForm.TemperatureComponent.cs under TemperatureForm.cs.
                string usage = File.ReadAllText(form.Items.Find(task + "Form." + task + "Component.cs").FilePath);
                Assert.Contains("UsageCode", usage);
                Assert.Contains("new MyTests." + task + "Component()", usage);
            }
            // Four top-level items: one .mxb and one form for each of the two tasks.
            Assert.Equal(4, project.Items.Count);
            Assert.Empty(dte.OpenDocuments);
        }

        [Fact]
        public void TemplateTestProjectInVisualBasicReferencesTasks()
        {
            ProjectStandIn project = CreateTestProject(Support.NewDte(), "VisualBasic", false, false);

            // Without copying, the .mxb holds only a reference to the task, not its channels.
            Assert.Equal("<TaskReference Name=\"Voltage\" />", File.ReadAllText(project.Items.Find("Voltage.mxb").FilePath).Trim());
            Assert.Contains("Inherits NationalInstruments.DAQmx.ComponentModel.DaqComponent", File.ReadAllText(project.Items.Find("Voltage.Designer.vb").FilePath));
            Assert.NotNull(project.Items.Find("Temperature.mxb").Items.Find("Temperature.vb"));
            // Only the two .mxb files, since usage code was not requested, so no forms are added.
            Assert.Equal(2, project.Items.Count);
        }

        [Fact]
        public void ApplicationAndComponentWizardsStartedAloneEndInTheLicenceRefusal()
        {
            DteStandIn dte = Support.NewDte();
            string folder = Support.NewFolder();
            // The folder must stay empty, so cancellation must happen before any file is written.
            Assert.Throws<WizardCancelledException>(() => TemplateExpander.CreateProject(dte, Support.Template("CSharp", "DaqApplication"), folder, "MyApp"));
            Assert.Empty(Directory.GetFiles(folder));

            ProjectStandIn project = dte.CreateProject(Support.NewFolder(), "MyApp", "VisualBasic");
            // Adding the component item template alone must also cancel, adding no item and no
            // file.
            Assert.Throws<WizardCancelledException>(() => project.ProjectItems.AddFromTemplate(Support.Template("VisualBasic", "DaqComponent"), "Temp.mxb"));
            Assert.Equal(0, project.Items.Count);
            Assert.Empty(Directory.GetFiles(project.Folder));
        }
    }
}
