/*
 * Shows one MainWindow modally at startup, handing it the first command-line argument when one
 * exists, and shuts the application down as soon as that window closes.
 */
using System.Diagnostics;
using System.Windows;

namespace Funtastic
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (e.Args.Length == 0)
            {
                var mw = new MainWindow();
                mw.ShowDialog();
            }
            else
            {
                Debug.WriteLine("Args: " + e.Args[0]);
                var mw = new MainWindow(e.Args[0]);
                mw.ShowDialog();
            }
            Shutdown();
        }

    }



}
