namespace NationalInstruments.MeasurementStudio.DAQmx.Wizard.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using EnvDTE;
    using Microsoft.VisualStudio.TemplateWizard;
    using Microsoft.Win32;
    using NationalInstruments.DAQmx.ComponentModel.Design;
    using NationalInstruments.MeasurementStudio.Interfaces85;
    using NationalInstruments.MeasurementStudio.WizardFramework;
    using VisualStudioStandIn;
    using Xunit;

    /// <summary>
    /// What follows the licence check: each test begins after RunStarted's refusal.
    /// </summary>
    [Collection("Wizards")]
    public class BehindLicenceTests : WizardTest, IDisposable
    {
        /// <summary>
        /// A const may refer to one declared after it, so the order of these two does not matter.
        /// The result is the libraries key plus \Tests.
        /// </summary>
        private const string LibrariesKey = AssemblyRegistrySearchKey + @"\Tests";
        private const string AssemblyRegistrySearchKey = NationalInstruments.MeasurementStudio.Msl.AssemblyRegistrySearch.LibrariesKey;
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets a fresh library folder.
        /// </summary>
        private readonly string _libraries = Support.NewFolder();

        public BehindLicenceTests()
        {
            // The subkey's Path value is what SearchRegistryForPaths reads, which makes _libraries
            // one more library folder for the wizards.
            Registry.CurrentUser.CreateSubKey(LibrariesKey).SetValue("Path", _libraries);
        }

        public void Dispose()
        {
            // The false argument makes a missing key no error, so Dispose still succeeds if the
            // constructor failed partway.
            Registry.CurrentUser.DeleteSubKeyTree(LibrariesKey, false);
        }

        private string AddLibrary(string name, string folder, string version, string framework, bool withFile = true)
        {
            string path = Path.Combine(_libraries, folder, name + ".dll");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(Path.Combine(_libraries, folder, name + ".msl"), $"<MStudioLibrary><Assembly Path=\"{name}.dll\" TargetFrameworkVersion=\"{framework}\" AssemblyName=\"{name}, Version={version}\" /></MStudioLibrary>");
            if (withFile)
            {
                File.WriteAllText(path, string.Empty);
            }
            return path;
        }

        /// <summary>
        /// Assert.Throws also fails when RunStarted returns normally, so every caller confirms the
        /// refusal first. The wizard comes back as T so that members beyond IWizard, such as
        /// SetMxbContents, can be called.
        /// </summary>
        private static T StartBehindLicence<T>(DteStandIn dte, string template, Dictionary<string, string> replacements) where T : DaqWizard, new()
        {
            IWizard wizard = new T();
            Assert.Throws<WizardCancelledException>(() => wizard.RunStarted(dte.Proxy, replacements, WizardRunKind.AsNewProject, new object[] { template }));
            return (T)wizard;
        }

        /// <summary>
        /// Runs the application wizard with a copied Temperature task and one DAQmx library. The
        /// test expects generated task code, exactly one reference, one Debug build and a component
        /// file nested under Form1.
        /// </summary>
        [Theory]
        [InlineData("CSharp", ".cs")]
        [InlineData("VisualBasic", ".vb")]
        public void ApplicationWizardGeneratesCodeReferencesBuildsAndAddsTheComponentToTheForm(string language, string extension)
        {
            AddLibrary("NationalInstruments.DAQmx", "daqmx", "1.0.0.0", "4.5");
            DteStandIn dte = Support.NewDte();
            string template = Support.Template(language, "DaqApplication");
            var replacements = new Dictionary<string, string> { ["$safeprojectname$"] = "MyApp", ["$projectname$"] = "MyApp" };
            var wizard = StartBehindLicence<DaqApplicationProjectWizard>(dte, template, replacements);
            wizard.SetMxbContents(new MxbCreationInfo(MxbCreator.CopyOfMaxTask, "Temperature"));
            ProjectStandIn project = dte.CreateProject(Support.NewFolder(), "MyApp", language);
            // A null wizard writes every template item unfiltered, standing in for the part of
            // Expand that runs between RunStarted and ProjectFinishedGenerating.
            TemplateExpander.AddFiles(project.Items, template, replacements, null);

            wizard.ProjectFinishedGenerating((Project)project.Proxy);

            Assert.Contains("DaqTaskComponent", File.ReadAllText(project.Items.Find("DaqTask.Designer" + extension).FilePath));
            Assert.Equal("NationalInstruments.DAQmx", Assert.Single(project.ReferenceList).Name);
            // UniqueName is Name\file, so for C# the build expected is "Debug MyApp\MyApp.csproj".
            Assert.Equal(new[] { "Debug " + project.UniqueName }, dte.Builds);
            // The component file is looked up among Form1's own items, so it must be nested under
            // the form and not sit at top level.
            string added = File.ReadAllText(project.Items.Find("Form1" + extension).Items.Find("Form1.DaqTaskComponent" + extension).FilePath);
            Assert.Contains("in Project mode", added);
            Assert.Contains("MyApp.DaqTaskComponent", added);
        }

        [Fact]
        public void ReferencesTakeTheNewestBuildOfEachLibraryOnce()
        {
            AddLibrary("NationalInstruments.Common", "common40", "9.0.0.0", "4.0");
            string common = AddLibrary("NationalInstruments.Common", "common45", "1.0.0.0", "4.5");
            AddLibrary("NationalInstruments.DAQmx", "daqmx2", "2.0.0.0", "4.5");
            string daqmx = AddLibrary("NationalInstruments.DAQmx", "daqmx3", "3.0.0.0", "4.5");
            string model = AddLibrary("NationalInstruments.DAQmx.ComponentModel", "model", "1.0.0.0", "4.0");
            // No .dll is written for UI, and the expected list has no UI reference.
            AddLibrary("NationalInstruments.UI", "ui", "1.0.0.0", "4.5", withFile: false);
            ProjectStandIn project = Support.NewDte().CreateProject(Support.NewFolder(), "MyApp", "CSharp");
            File.WriteAllText(Path.Combine(project.Folder, "Code.cs"), string.Empty);
            ProjectItem item = project.ProjectItems.AddFromFile("Code.cs");
            // This library is already referenced before the wizard runs. It must not be added
            // again, and it stays first in the list.
            project.References.Add(model);

            new DaqComponentAddItemWizard().ProjectItemFinishedGenerating(item);

            Assert.Equal(new[] { model, common, daqmx }, project.ReferenceList.Select(reference => reference.Path));
            Assert.All(project.ReferenceList.Skip(1), reference => Assert.False(reference.CopyLocal));

            // Once Object is not the VSProject proxy, the reference step fails. The test expects
            // cancellation plus the FailedToAddProjectReferences message on standard error.
            project.Object = new object();
            // Standard error is restored in finally so that a failing assertion cannot leave later
            // tests writing into this StringWriter.
            TextWriter standardError = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            try
            {
                Assert.Throws<WizardCancelledException>(() => new DaqComponentAddItemWizard().ProjectItemFinishedGenerating(item));
            }
            finally
            {
                Console.SetError(standardError);
            }
            Assert.Contains(Resources.FailedToAddProjectReferences, error.ToString());
        }

        private static string EvaluationComment<T>(string template, Action<DteStandIn> setUp) where T : DaqWizard, new()
        {
            DteStandIn dte = Support.NewDte();
            setUp(dte);
            var replacements = new Dictionary<string, string>();
            StartBehindLicence<T>(dte, template, replacements).SetMxbContents(new MxbCreationInfo(MxbCreator.ReferenceToMaxTask, "Voltage"));
            return replacements["$evalcomment$"];
        }

        [Fact]
        public void EvaluationCommentFollowsEditionBetaAndLanguage()
        {
            string application = Support.Template("CSharp", "DaqApplication");
            Assert.Equal(Resources.EvaluationCommentCSharp, EvaluationComment<DaqApplicationProjectWizard>(application, dte => { }));
            Assert.Equal(Resources.EvaluationCommentVisualBasic, EvaluationComment<DaqApplicationProjectWizard>(Support.Template("VisualBasic", "DaqApplication"), dte => { }));
            // The C# component template added to a Visual Basic current project gets the Visual
            // Basic comment, so the current project's language decides for item wizards.
            Assert.Equal(Resources.EvaluationCommentVisualBasic, EvaluationComment<DaqComponentAddItemWizard>(Support.Template("CSharp", "DaqComponent"), dte => dte.ProductServices.CurrentProject = dte.CreateProject(Support.NewFolder(), "MyApp", "VisualBasic")));
            // With EditionInstalled set to this value, the comment is empty.
            Assert.Equal(string.Empty, EvaluationComment<DaqApplicationProjectWizard>(application, dte => dte.ProductServices.EditionInstalled = "{00000000-0000-0000-0000-000000000001}"));
            Assert.Equal(Resources.EvaluationCommentCSharp, EvaluationComment<DaqApplicationProjectWizard>(application, dte =>
            {
                dte.Services.Remove(typeof(IMsProduct));
                dte.ProductServices.Beta = true;
            }));
            Assert.Equal(string.Empty, EvaluationComment<DaqApplicationProjectWizard>(application, dte => dte.Services.Remove(typeof(IMsProduct))));
        }

        [Fact]
        public void AddComponentDialogFillsTheTaskFileWithThePickedTask()
        {
            var replacements = new Dictionary<string, string>();
            DaqWizard wizard = StartBehindLicence<DaqApplicationProjectWizard>(Support.NewDte(), Support.Template("CSharp", "DaqApplication"), replacements);
            // RunAddDaqComponentWizard is private and is called through reflection, so anything it
            // throws arrives wrapped in TargetInvocationException.
            MethodInfo run = typeof(DaqWizard).GetMethod("RunAddDaqComponentWizard", BindingFlags.Instance | BindingFlags.NonPublic);

            // The first lambda works the WizardDialog that the call in the second lambda opens.
            Support.DriveDialog<WizardDialog>(
                dialog =>
                {
                    Support.Find<ListBox>(dialog, "_tasks").SelectedItem = "Voltage";
                    Support.Find<RadioButton>(dialog, "_reference").Checked = true;
                    dialog.AcceptButton.PerformClick();
                },
                () => run.Invoke(wizard, null));
            // Choosing Voltage by reference stores a TaskReference element as $mxbcontent$, which
            // is the task file's content.
            Assert.Equal("<TaskReference Name=\"Voltage\" />", replacements["$mxbcontent$"]);

            // Finishing straight away without picking a task ends in WizardSettingIsIncorrectType.
            Support.DriveDialog<WizardDialog>(
                dialog => dialog.AcceptButton.PerformClick(),
                () => Assert.Equal(Resources.WizardSettingIsIncorrectType, Assert.Throws<TargetInvocationException>(() => run.Invoke(wizard, null)).InnerException.Message));
        }
    }
}
