using System;
using System.Windows;
using System.Windows.Threading;
using Bots.Terminal.App.ViweModel;

namespace Bots.Terminal.App
{
    /// <summary>
    /// One module's upgrade: shown by the UI visualizer with a ModuleUpgradeDetailsViewModel, and
    /// refreshed twice a second while it is open.
    /// </summary>
    public partial class ModuleUpgradeDetailsWindow : Window
    {
        private readonly DispatcherTimer refreshTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };

        public ModuleUpgradeDetailsWindow()
        {
            InitializeComponent();
            refreshTimer.Tick += (s, e) => ((ModuleUpgradeDetailsViewModel)DataContext).Refresh();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            refreshTimer.Start();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            refreshTimer.Stop();
        }
    }
}
