// Stand-in for the product's library search: the folders registered under
// HKEY_CURRENT_USER\Software\Msl\Libraries (each subkey's Path value) and the .msl files in them,
// each describing one assembly:
// <MStudioLibrary><Assembly Path="X.dll" TargetFrameworkVersion="4.5" AssemblyName="X, Version=1.2.3.4" /></MStudioLibrary>
namespace NationalInstruments.MeasurementStudio.Msl
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml.Linq;
    using Microsoft.Win32;

    public class AssemblyLocation
    {
        public string Path { get; set; }
    }

    public static class AssemblyRegistrySearch
    {
        public const string LibrariesKey = @"Software\Msl\Libraries";

        public static IEnumerable<AssemblyLocation> SearchRegistryForPaths()
        {
            using (RegistryKey libraries = Registry.CurrentUser.OpenSubKey(LibrariesKey))
            {
                if (libraries == null)
                {
                    return Enumerable.Empty<AssemblyLocation>();
                }
                var locations = new List<AssemblyLocation>();
                foreach (string name in libraries.GetSubKeyNames())
                {
                    using (RegistryKey library = libraries.OpenSubKey(name))
                    {
                        if (library.GetValue("Path") is string path)
                        {
                            locations.Add(new AssemblyLocation { Path = path });
                        }
                    }
                }
                return locations;
            }
        }
    }

    public class MslAssembly
    {
        public string Path { get; set; }

        public Version TargetFrameworkVersion { get; set; }

        public AssemblyName AssemblyName { get; set; }
    }

    public class MStudioLibrary
    {
        public string MslPath { get; set; }

        public MslAssembly Assembly { get; set; }

        /// <summary>
        /// The .msl files under the folders that exist.
        /// </summary>
        public static IEnumerable<string> Search(IEnumerable<string> paths) =>
            paths.Where(Directory.Exists).SelectMany(path => Directory.GetFiles(path, "*.msl", SearchOption.AllDirectories)).ToList();

        public static IEnumerable<MStudioLibrary> Deserialize(IEnumerable<string> mslFiles) =>
            mslFiles.Select(file =>
            {
                XElement assembly = XDocument.Load(file).Root.Element("Assembly");
                return new MStudioLibrary
                {
                    MslPath = file,
                    Assembly = new MslAssembly
                    {
                        Path = Path.Combine(Path.GetDirectoryName(file), (string)assembly.Attribute("Path")),
                        TargetFrameworkVersion = new Version((string)assembly.Attribute("TargetFrameworkVersion")),
                        AssemblyName = new AssemblyName((string)assembly.Attribute("AssemblyName")),
                    },
                };
            }).ToList();
    }
}
