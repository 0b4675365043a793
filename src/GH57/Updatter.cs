using System.IO.Ports;
using System.Media;
using System.Windows;
using System.Windows.Controls;    
using System.Windows.Interop;
using System.Windows.Media.Animation;

using Norremex.GH57.Struct;

namespace Norremex.GH57
{
    public partial class Updatter : Application
    {
    }
}
