// Visual Studio's stand-in: a project (Project, VSProject) with its files in its folder and its
// item tree in memory, project items (ProjectItem, VSProjectItem) and their collections, and the
// references.
namespace VisualStudioStandIn
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using EnvDTE;
    using NationalInstruments.DAQmx.ComponentModel.Design;
    using VSLangProj;
    using VSLangProj80;

    public class ProjectStandIn : AutomationObject
    {
        public ProjectStandIn(DteStandIn dte, string folder, string name, string language)
            : base(typeof(Project), typeof(VSProject))
        {
            Dte = dte;
            Folder = folder;
            Name = name;
            Language = language;
            Items = new ProjectItemsStandIn(this);
            Directory.CreateDirectory(folder);
            Object = Proxy;
        }

        public DteStandIn Dte { get; }

        public string Folder { get; }

        public string Language { get; }

        public ProjectItemsStandIn Items { get; }

        public List<ReferenceStandIn> ReferenceList { get; } = new List<ReferenceStandIn>();

        public string Name { get; }

        public string UniqueName => Name + "\\" + Path.GetFileName(FullName);

        public string FullName => Path.Combine(Folder, Name + (Language == "VisualBasic" ? ".vbproj" : ".csproj"));

        public DTE DTE => (DTE)Dte.Proxy;

        public ProjectItems ProjectItems => (ProjectItems)Items.Proxy;

        /// <summary>
        /// The project as VSProject; a test may set another object.
        /// </summary>
        public object Object { get; set; }

        public References References => (References)new ReferencesStandIn(this).Proxy;
    }

    public class ProjectItemsStandIn : AutomationObject
    {
        public ProjectItemsStandIn(ProjectStandIn project)
            : base(typeof(ProjectItems))
        {
            Project = project;
        }

        public ProjectStandIn Project { get; }

        public List<ProjectItemStandIn> List { get; } = new List<ProjectItemStandIn>();

        public int Count => List.Count;

        /// <summary>
        /// The item of that name.
        /// </summary>
        public ProjectItem Item(object index) =>
            (ProjectItem)(List.FirstOrDefault(item => string.Equals(item.Name, (string)index, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("No item " + index + ".")).Proxy;

        public IEnumerator GetEnumerator() => List.Select(item => item.Proxy).ToList().GetEnumerator();

        /// <summary>
        /// Adds the file, in the project's folder, here; an item already in the project moves here.
        /// </summary>
        public ProjectItem AddFromFile(string FileName)
        {
            string name = Path.GetFileName(FileName);
            ProjectItemStandIn item = Project.Items.Find(name) ?? new ProjectItemStandIn(Project, name);
            item.Parent?.List.Remove(item);
            item.Parent = this;
            List.Add(item);
            return (ProjectItem)item.Proxy;
        }

        public ProjectItem AddFromTemplate(string FileName, string Name)
        {
            TemplateExpander.AddItem(this, FileName, Name);
            return null;
        }

        /// <summary>
        /// The item of that name here or nested below, or null.
        /// </summary>
        public ProjectItemStandIn Find(string name) =>
            List.Select(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase) ? item : item.Items.Find(name)).FirstOrDefault(item => item != null);
    }

    public class ProjectItemStandIn : AutomationObject
    {
        public ProjectItemStandIn(ProjectStandIn project, string name)
            : base(typeof(ProjectItem), typeof(VSProjectItem))
        {
            Project = project;
            Name = name;
            Items = new ProjectItemsStandIn(project);
        }

        public ProjectStandIn Project { get; }

        public ProjectItemsStandIn Items { get; }

        public ProjectItemsStandIn Parent { get; set; }

        public string Name { get; }

        public string FilePath => Path.Combine(Project.Folder, Name);

        /// <summary>
        /// The index is ignored here, while Visual Studio's FileNames uses it to choose one of the
        /// item's files, counting from one.
        /// </summary>
        public string get_FileNames(short index) => FilePath;

        public ProjectItems Collection => (ProjectItems)Parent.Proxy;

        public Project ContainingProject => (Project)Project.Proxy;

        public ProjectItems ProjectItems => (ProjectItems)Items.Proxy;

        public object Object => Proxy;

        /// <summary>
        /// Runs the task-file code generator on a .mxb file and nests its code under it.
        /// </summary>
        public void RunCustomTool()
        {
            bool visualBasic = Project.Language == "VisualBasic";
            string code = Path.Combine(Project.Folder, Path.GetFileNameWithoutExtension(Name) + (visualBasic ? ".Designer.vb" : ".Designer.cs"));
            File.WriteAllText(code, MxbCodeGenerator.Generate(FilePath, Project.Name, visualBasic));
            Items.AddFromFile(code);
        }
    }

    public class ReferencesStandIn : AutomationObject
    {
        private readonly ProjectStandIn _project;

        public ReferencesStandIn(ProjectStandIn project)
            : base(typeof(References))
        {
            _project = project;
        }

        public Reference Find(string bstrIdentity) =>
            (Reference)_project.ReferenceList.FirstOrDefault(reference => reference.Name == bstrIdentity)?.Proxy;

        public Reference Add(string bstrPath)
        {
            var reference = new ReferenceStandIn(bstrPath);
            _project.ReferenceList.Add(reference);
            return (Reference)reference.Proxy;
        }
    }

    public class ReferenceStandIn : AutomationObject
    {
        public ReferenceStandIn(string path)
            : base(typeof(Reference), typeof(Reference3))
        {
            Path = path;
        }

        public string Name => System.IO.Path.GetFileNameWithoutExtension(Path);

        public string Path { get; }

        public bool CopyLocal { get; set; } = true;
    }
}
