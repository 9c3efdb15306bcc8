// Visual Studio's stand-in: expands a .vstemplate as Visual Studio does, calling the wizard the
// template names through IWizard.
namespace VisualStudioStandIn
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using EnvDTE;
    using Microsoft.VisualStudio.TemplateWizard;

    public static class TemplateExpander
    {
        private static readonly XNamespace Ns = "http://schemas.microsoft.com/developer/vstemplate/2005";

        public static ProjectStandIn CreateProject(DteStandIn dte, string vstemplate, string folder, string name)
        {
            var project = dte.CreateProject(folder, name, GetLanguage(vstemplate));
            // Visual Studio also fills reserved parameters such as $guid1$, $time$ and $year$.
            // This stub supplies only the keys in these dictionaries, so a template that uses any
            // other parameter keeps it as literal text.
            var replacements = new Dictionary<string, string> { ["$safeprojectname$"] = name, ["$projectname$"] = name };
            Expand(project.Items, vstemplate, replacements, WizardRunKind.AsNewProject);
            return project;
        }

        public static void AddItem(ProjectItemsStandIn items, string vstemplate, string fileName)
        {
            string baseName = Path.GetFileNameWithoutExtension(fileName);
            // $rootnamespace$ is the project name here, whereas Visual Studio takes it from the
            // project's default namespace, which can differ.
            var replacements = new Dictionary<string, string>
            {
                ["$rootname$"] = fileName,
                ["$fileinputname$"] = baseName,
                ["$safeitemname$"] = baseName,
                ["$rootnamespace$"] = items.Project.Name,
            };
            Expand(items, vstemplate, replacements, WizardRunKind.AsNewItem);
        }

        /// <summary>
        /// The template's ProjectType: CSharp or VisualBasic.
        /// </summary>
        public static string GetLanguage(string vstemplate) =>
            XDocument.Load(vstemplate).Root.Element(Ns + "TemplateData").Element(Ns + "ProjectType").Value;

        public static bool IsProjectTemplate(string vstemplate) =>
            (string)XDocument.Load(vstemplate).Root.Attribute("Type") == "Project";

        private static void Expand(ProjectItemsStandIn items, string vstemplate, Dictionary<string, string> replacements, WizardRunKind runKind)
        {
            ProjectStandIn project = items.Project;
            DteStandIn dte = project.Dte;
            XElement template = XDocument.Load(vstemplate).Root;
            XElement extension = template.Element(Ns + "WizardExtension");
            var wizard = extension == null ? null : (IWizard)Assembly.Load(extension.Element(Ns + "Assembly").Value).CreateInstance(extension.Element(Ns + "FullClassName").Value);
            dte.ProductServices.CurrentProject = project;
            wizard?.RunStarted(dte.Proxy, replacements, runKind, new object[] { vstemplate });

            XElement content = template.Element(Ns + "TemplateContent");
            string projectFile = (string)content.Element(Ns + "Project")?.Attribute("File");
            if (projectFile != null)
            {
                File.WriteAllText(project.FullName, Replace(File.ReadAllText(Path.Combine(Path.GetDirectoryName(vstemplate), projectFile)), replacements));
            }

            List<ProjectItemStandIn> added = AddFiles(items, vstemplate, replacements, wizard);
            if (runKind == WizardRunKind.AsNewProject)
            {
                wizard?.ProjectFinishedGenerating((Project)project.Proxy);
            }
            else
            {
                added.ForEach(item => wizard?.ProjectItemFinishedGenerating((ProjectItem)item.Proxy));
            }
            wizard?.RunFinished();
        }

        /// <summary>
        /// Writes the template's items that the wizard (if any) accepts into the project, replacing
        /// the parameters where the template asks, and adds them here.
        /// </summary>
        public static List<ProjectItemStandIn> AddFiles(ProjectItemsStandIn items, string vstemplate, Dictionary<string, string> replacements, IWizard wizard)
        {
            ProjectStandIn project = items.Project;
            var added = new List<ProjectItemStandIn>();
            // Items inside Folder elements are written straight into the project folder here,
            // while Visual Studio creates the named folders and puts those items in them.
            foreach (XElement element in XDocument.Load(vstemplate).Root.Element(Ns + "TemplateContent").Descendants(Ns + "ProjectItem"))
            {
                string source = Path.Combine(Path.GetDirectoryName(vstemplate), element.Value.Trim());
                if (wizard != null && !wizard.ShouldAddProjectItem(source))
                {
                    continue;
                }
                string target = Replace((string)element.Attribute("TargetFileName") ?? element.Value.Trim(), replacements);
                string text = File.ReadAllText(source);
                File.WriteAllText(Path.Combine(project.Folder, target), (bool?)element.Attribute("ReplaceParameters") == true ? Replace(text, replacements) : text);
                items.AddFromFile(target);
                ProjectItemStandIn item = items.List.Last();
                added.Add(item);
                if ((bool?)element.Attribute("OpenInEditor") == true)
                {
                    wizard?.BeforeOpeningFile((ProjectItem)item.Proxy);
                    project.Dte.OpenDocuments.Add(target);
                }
            }
            return added;
        }

        private static string Replace(string text, Dictionary<string, string> replacements) =>
            replacements.Aggregate(text, (result, parameter) => result.Replace(parameter.Key, parameter.Value));
    }
}
