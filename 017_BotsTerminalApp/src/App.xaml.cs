using System.Windows;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.MVVM.Windows;

namespace Bots.Terminal.App
{
    /// <summary>
    /// The terminal's start: loads the settings, shows the main window; on exit waits for the
    /// upgrades that can stop, closes the modules and saves the settings.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The status strings above must be loaded before the first use of Instance.
            AppManager.Instance.Init();

            UIVisualizer uiVisualizer = new UIVisualizer();
            uiVisualizer.Register(ModuleUpgradeDetailsViewModel.WindowKey, typeof(ModuleUpgradeDetailsWindow));

            MainWindow = new MainWindow(uiVisualizer);
            MainWindow.Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            AppManager.Instance.StopUpgrading();
            AppManager.Instance.Close();
            AppManager.Instance.SaveUpdateModuleSettings();
            AppManager.Instance.SaveCommunicationSettings();
        }
    }
}
