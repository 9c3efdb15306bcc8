namespace $rootnamespace$
{
    using System.Windows.Forms;

    public partial class $safeitemname$ : Form
    {
    }
}
