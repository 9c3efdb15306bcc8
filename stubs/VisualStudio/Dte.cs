// Visual Studio's stand-in: the DTE (with its Documents) and the product services it hands to
// the wizards as their IServiceProvider.
namespace VisualStudioStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using EnvDTE;
    using NationalInstruments.MeasurementStudio.Interfaces80;
    using NationalInstruments.MeasurementStudio.Interfaces85;
    using NationalInstruments.MeasurementStudio.Interfaces90;

    public class DteStandIn : AutomationObject
    {
        /// <summary>
        /// The stand-in DTE over the product's templates folder (holding CSharp/ and VisualBasic/).
        /// </summary>
        public DteStandIn(string templatesFolder)
            : base(typeof(DTE), typeof(Documents), typeof(IServiceProvider))
        {
            TemplatesFolder = templatesFolder;
            SolutionStandIn = new SolutionStandIn(this);
            foreach (Type service in new[] { typeof(IMsProjectHelper), typeof(IMsShell), typeof(IMsProduct), typeof(IMsProduct2) })
            {
                Services[service] = ProductServices;
            }
        }

        public string TemplatesFolder { get; }

        public SolutionStandIn SolutionStandIn { get; }

        public ProductServices ProductServices { get; } = new ProductServices();

        /// <summary>
        /// The services the DTE provides; a test may remove one.
        /// </summary>
        public Dictionary<Type, object> Services { get; } = new Dictionary<Type, object>();

        public List<string> OpenDocuments { get; } = new List<string>();

        public List<string> Builds { get; } = new List<string>();

        public Solution Solution => (Solution)SolutionStandIn.Proxy;

        public Documents Documents => (Documents)Proxy;

        public object GetService(Type serviceType) =>
            Services.TryGetValue(serviceType, out object service) ? service : null;

        public void CloseAll(vsSaveChanges save) => OpenDocuments.Clear();

        /// <summary>
        /// An empty project of the language (CSharp or VisualBasic) in the folder.
        /// </summary>
        public ProjectStandIn CreateProject(string folder, string name, string language) =>
            new ProjectStandIn(this, folder, name, language);
    }

    /// <summary>
    /// The product's services in Visual Studio: an evaluation edition, not a beta, no main window.
    /// </summary>
    public class ProductServices : IMsProjectHelper, IMsShell, IMsProduct, IMsProduct2
    {
        public const string EvaluationEdition = "{714F7501-0755-4723-8436-0C7A80B4E235}";

        /// <summary>
        /// The project an item template is being added to.
        /// </summary>
        public ProjectStandIn CurrentProject { get; set; }

        public ProjectType ProjectType =>
            CurrentProject?.Language == "CSharp" ? ProjectType.CSharp : CurrentProject?.Language == "VisualBasic" ? ProjectType.VisualBasic : ProjectType.Unknown;

        public IWin32Window VisualStudioWindow => null;

        public string EditionInstalled { get; set; } = EvaluationEdition;

        public bool Beta { get; set; }
    }
}
