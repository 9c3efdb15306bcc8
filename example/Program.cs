// The start: does Visual Studio's part for one template and prints what it made.
// Example <vstemplate> <folder> <name>
namespace Example
{
    using System;
    using System.IO;
    using Microsoft.VisualStudio.TemplateWizard;
    using VisualStudioStandIn;

    internal static class Program
    {
        /// <summary>
        /// Windows Forms dialogs that the wizards may show need a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // The exit codes are 2 for wrong usage, 1 when the wizard cancels and 0 on success.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Example <vstemplate> <folder> <name>");
                return 2;
            }
            string template = Path.GetFullPath(args[0]);
            string folder = Path.GetFullPath(args[1]);
            // The product's templates folder lies two folders above the template's own.
            var dte = new DteStandIn(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(template))));
            ProjectStandIn project;
            try
            {
                // A project template makes a new project named by the third argument. An item
                // template first gets an empty project named after the folder, and the third
                // argument becomes the new item's file name.
                if (TemplateExpander.IsProjectTemplate(template))
                {
                    project = TemplateExpander.CreateProject(dte, template, folder, args[2]);
                }
                else
                {
                    // For example, a folder C:\work\App gives a project App whose language is read
                    // from the item template's ProjectType.
                    project = dte.CreateProject(folder, Path.GetFileName(folder), TemplateExpander.GetLanguage(template));
                    TemplateExpander.AddItem(project.Items, template, args[2]);
                }
            }
            catch (WizardCancelledException e)
            {
                // Cancellation counts as an ordinary outcome, so its message goes to standard
                // output and not to standard error.
                Console.WriteLine(e.Message);
                return 1;
            }

            Console.WriteLine("Project {0} ({1})", project.UniqueName, project.Folder);
            PrintItems(project.Items, "  ");
            Console.WriteLine("References:");
            project.ReferenceList.ForEach(reference => Console.WriteLine("  {0} {1} CopyLocal={2}", reference.Name, reference.Path, reference.CopyLocal));
            Console.WriteLine("Builds:");
            dte.Builds.ForEach(build => Console.WriteLine("  " + build));
            Console.WriteLine("Open documents:");
            dte.OpenDocuments.ForEach(document => Console.WriteLine("  " + document));
            return 0;
        }

        /// <summary>
        /// Prints depth first, with two more spaces per level, so files nested under another item
        /// appear indented beneath it.
        /// </summary>
        private static void PrintItems(ProjectItemsStandIn items, string indent)
        {
            foreach (ProjectItemStandIn item in items.List)
            {
                Console.WriteLine(indent + item.Name);
                PrintItems(item.Items, indent + "  ");
            }
        }
    }
}
