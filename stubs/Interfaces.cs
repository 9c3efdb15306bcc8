// Stand-in for the product's Visual Studio service interfaces, which the host hands to the
// wizards; Visual Studio's stand-in (ProductServices in VisualStudio/Dte.cs) implements them.
namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    using System.Windows.Forms;

    public enum ProjectType
    {
        Unknown,
        CSharp,
        VisualBasic
    }

    /// <summary>
    /// The project an item is being added to.
    /// </summary>
    public interface IMsProjectHelper
    {
        ProjectType ProjectType { get; }
    }

    public interface IMsShell
    {
        IWin32Window VisualStudioWindow { get; }
    }
}

namespace NationalInstruments.MeasurementStudio.Interfaces85
{
    public interface IMsProduct
    {
        /// <summary>
        /// The identifier of the installed edition.
        /// </summary>
        string EditionInstalled { get; }
    }
}

namespace NationalInstruments.MeasurementStudio.Interfaces90
{
    public interface IMsProduct2
    {
        bool Beta { get; }
    }
}
