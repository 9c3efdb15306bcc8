// Visual Studio's stand-in: the solution (Solution, Solution2) and its SolutionBuild, which
// records the builds asked for and compiles nothing.
namespace VisualStudioStandIn
{
    using System;
    using System.IO;
    using EnvDTE;
    using EnvDTE80;

    public class SolutionStandIn : AutomationObject
    {
        private readonly DteStandIn _dte;

        public SolutionStandIn(DteStandIn dte)
            : base(typeof(Solution), typeof(Solution2), typeof(SolutionBuild))
        {
            _dte = dte;
        }

        public SolutionBuild SolutionBuild => (SolutionBuild)Proxy;

        /// <summary>
        /// Creates a project in the destination folder from a project template.
        /// </summary>
        public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive) =>
            (Project)TemplateExpander.CreateProject(_dte, FileName, Destination, ProjectName).Proxy;

        public void BuildProject(string SolutionConfiguration, string ProjectUniqueName, bool WaitForBuildToFinish) =>
            _dte.Builds.Add(SolutionConfiguration + " " + ProjectUniqueName);

        /// <summary>
        /// The item template of that name (Form.zip) under the product's templates or the stand-in's own.
        /// </summary>
        public string GetProjectItemTemplate(string TemplateName, string Language)
        {
            string name = Path.GetFileNameWithoutExtension(TemplateName);
            string own = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SolutionStandIn).Assembly.CodeBase).LocalPath), "templates");
            foreach (string root in new[] { _dte.TemplatesFolder, own })
            {
                string template = Path.Combine(root, Language, name, name + ".vstemplate");
                if (File.Exists(template))
                {
                    return template;
                }
            }
            throw new FileNotFoundException("No item template " + TemplateName + " for " + Language + ".");
        }
    }
}
