// Stand-in for the product's DAQ design-time support: the task-file code generator (the custom
// tool Visual Studio runs on a .mxb file), the lookup of component classes in a project's code,
// and the component designer wizard, which here adds the component to the form's code.
namespace NationalInstruments.DAQmx.ComponentModel.Design
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using EnvDTE;

    /// <summary>
    /// Writes the component class of a task file.
    /// </summary>
    public static class MxbCodeGenerator
    {
        /// <summary>
        /// The code of <c>&lt;file base name&gt;Component</c>, a DaqComponent whose TaskName names the
        /// copied or referenced task.
        /// </summary>
        public static string Generate(string mxbFile, string codeNamespace, bool visualBasic)
        {
            string className = Path.GetFileNameWithoutExtension(mxbFile) + "Component";
            string taskName = (string)XElement.Load(mxbFile).Attribute("Name");
            string baseType = typeof(DaqComponent).FullName;
            if (visualBasic)
            {
                return $"' Generated from {Path.GetFileName(mxbFile)} by the task-file code generator.\r\nNamespace {codeNamespace}\r\n    Partial Public Class {className}\r\n        Inherits {baseType}\r\n\r\n        Public Const TaskName As String = \"{taskName}\"\r\n    End Class\r\nEnd Namespace\r\n";
            }
            return $"// Generated from {Path.GetFileName(mxbFile)} by the task-file code generator.\r\nnamespace {codeNamespace}\r\n{{\r\n    public partial class {className} : {baseType}\r\n    {{\r\n        public const string TaskName = \"{taskName}\";\r\n    }}\r\n}}\r\n";
        }
    }

    public static class DesignUtility
    {
        public const string NIDAQmxIntegrationHelpFileName = "daqintegration.chm";

        private static readonly Regex NamespacePattern = new Regex(@"\bnamespace\s+([\w.]+)", RegexOptions.IgnoreCase);
        private static readonly Regex ClassPattern = new Regex(@"\bclass\s+(\w+)(?:\s*(?::|\bInherits\b)\s*(?:global::)?([\w.]+))?", RegexOptions.IgnoreCase);

        /// <summary>
        /// <c>Namespace.Class</c> of each class that the project's C# and Visual Basic files declare to
        /// derive from the base type.
        /// </summary>
        public static string[] GetDerivedClassNamesInProject(Project project, Type baseType)
        {
            var names = new List<string>();
            AddDerivedClassNames(project.ProjectItems, baseType, names);
            return names.Distinct().ToArray();
        }

        private static void AddDerivedClassNames(ProjectItems items, Type baseType, List<string> names)
        {
            foreach (ProjectItem item in items)
            {
                string file = item.get_FileNames(1);
                if (IsCodeFile(file))
                {
                    string code = File.ReadAllText(file);
                    string prefix = QualifiedPrefix(code);
                    names.AddRange(ClassPattern.Matches(code).Cast<Match>()
                        .Where(match => match.Groups[2].Value == baseType.Name || match.Groups[2].Value == baseType.FullName)
                        .Select(match => prefix + match.Groups[1].Value));
                }
                AddDerivedClassNames(item.ProjectItems, baseType, names);
            }
        }

        /// <summary>
        /// Adds a component of the type to the form: writes <c>&lt;Form&gt;.&lt;Component&gt;.cs|vb</c>, a part of
        /// the form's class holding the component, and nests it under the form.
        /// </summary>
        public static void RunDesignerWizard(ProjectItem formItem, string componentType, DesignerWizardMode mode)
        {
            string formFile = formItem.get_FileNames(1);
            string formCode = File.ReadAllText(formFile);
            Match codeNamespace = NamespacePattern.Match(formCode);
            string formClass = ClassPattern.Match(formCode).Groups[1].Value;
            string component = componentType.Substring(componentType.LastIndexOf('.') + 1);
            string field = char.ToLowerInvariant(component[0]) + component.Substring(1) + "1";
            string extension = Path.GetExtension(formFile);
            string code = extension.Equals(".vb", StringComparison.OrdinalIgnoreCase)
                ? $"' Added by the component designer wizard in {mode} mode.\r\nNamespace {codeNamespace.Groups[1].Value}\r\n    Partial Class {formClass}\r\n        Friend {field} As New {componentType}()\r\n    End Class\r\nEnd Namespace\r\n"
                : $"// Added by the component designer wizard in {mode} mode.\r\nnamespace {codeNamespace.Groups[1].Value}\r\n{{\r\n    partial class {formClass}\r\n    {{\r\n        private {componentType} {field} = new {componentType}();\r\n    }}\r\n}}\r\n";
            string file = Path.Combine(Path.GetDirectoryName(formFile), Path.GetFileNameWithoutExtension(formFile) + "." + component + extension);
            File.WriteAllText(file, code);
            formItem.ProjectItems.AddFromFile(file);
        }

        private static bool IsCodeFile(string file) =>
            file.EndsWith(".cs", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".vb", StringComparison.OrdinalIgnoreCase);

        private static string QualifiedPrefix(string code)
        {
            Match codeNamespace = NamespacePattern.Match(code);
            return codeNamespace.Success ? codeNamespace.Groups[1].Value + "." : string.Empty;
        }
    }
}
