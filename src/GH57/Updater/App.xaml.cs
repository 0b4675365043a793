/*
 * Declares the application class with no added members.
 */
using System.Windows;
using System.Windows.Threading;

namespace Norremex.GH57.Updater
{
    public class App : Application
    {
    }
}
