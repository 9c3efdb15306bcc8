// Item template in which a new file Daq1.cs gives the class Daq1Component, since $fileinputname$
// drops the extension.
$evalcomment$
namespace $rootnamespace$
{
    public partial class $fileinputname$Component
    {
    }
}
