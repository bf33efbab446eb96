/*
 * Binds the window to the shared AppManager instance and passes each button on to it. The upgrade
 * and stop-upgrade handlers act on the modules whose ISelected is set. For each one, upgrade
 * creates a details view model and shows a window for it only when AppManager accepts its
 * registration. It then starts the upgrade whether or not a window was shown.
 */
using System.Linq;
using System.Windows;
using Bots.Terminal.App.Models;
using Bots.Terminal.App.ViweModel;
using Bots.TestBench.MVVM.Windows.Interfaces;

namespace Bots.Terminal.App
{
    /// <summary>
    /// The module list with scan, upgrade and their stops, the status text and the scan's progress.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly IUIVisualizer uiVisualizer;

        public MainWindow(IUIVisualizer uiVisualizer)
        {
            InitializeComponent();
            this.uiVisualizer = uiVisualizer;
            // Bindings in the window read the module list, status text and progress from this
            // shared instance.
            DataContext = AppManager.Instance;
        }

        private void Scan_Click(object sender, RoutedEventArgs e)
        {
            AppManager.Instance.StartScanModule();
        }

        private void StopScan_Click(object sender, RoutedEventArgs e)
        {
            AppManager.Instance.StopScanModule();
        }

        /// <summary>
        /// Shows each selected module's details window (or brings its open one forward) and starts its upgrade.
        /// </summary>
        private void Upgrade_Click(object sender, RoutedEventArgs e)
        {
            // ToList fixes the selection before the loop starts.
            foreach (UpgradeModule module in AppManager.Instance.UpgradeModules.Where(m => m.ISelected).ToList())
            {
                ModuleUpgradeDetailsViewModel vm = new ModuleUpgradeDetailsViewModel(module);
                if (AppManager.Instance.RegisterUpgradeDetailsViewModel(vm))
                {
                    // The handler given to Show passes this view model to
                    // CancellationUpgradeDetailsViewModel, and BindingWin keeps the window that
                    // Show returns.
                    vm.BindingWin = uiVisualizer.Show(ModuleUpgradeDetailsViewModel.WindowKey, vm,
                        (s, args) => AppManager.Instance.CancellationUpgradeDetailsViewModel(vm));
                }
                AppManager.Instance.StartUpgrade(uiVisualizer, module);
            }
        }

        private void StopUpgrade_Click(object sender, RoutedEventArgs e)
        {
            foreach (UpgradeModule module in AppManager.Instance.UpgradeModules.Where(m => m.ISelected).ToList())
            {
                AppManager.Instance.StopUpgrade(module);
            }
        }
    }
}
