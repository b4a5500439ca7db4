/*
 * Sets up the WPF application object so installers can close it and Windows error messages are
 * turned off.
 */
using System.Windows;
using Tobii.EyeX.Interaction.Core.Bootstrapping;

namespace Tobii.EyeX.Interaction.TestEyeTracking
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        public App()
        {
            AppHelper.MakeAppClosableByInstallers(this);
            AppHelper.DisableWindowsErrorMessages();
        }
    }
}
