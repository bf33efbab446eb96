/*
 * Shows a title, a heading and a trimmed message, sizes the window to its content grid once
 * loaded, and lets the user drag it with the left mouse button; both buttons just close it.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Selbera.Resources.Common
{
    /// <summary>
    /// MessageBoxPrompt.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxPrompt : Window
    {
        public MessageBoxPrompt(string title, string contentTitle, string msg)
        {
            InitializeComponent();
            lblTitle.Content = title;
            // A null msg throws here.
            ContentLabel.Text = msg.TrimEnd();
            ContentTitleLabel.Text = contentTitle;
        }

        private void MessageAllPut_Loaded(object sender, RoutedEventArgs e)
        {
            // Height is fixed to the grid's measured size at load.
            Height = Grid_Content.ActualHeight;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button held down.
            if (e.ChangedButton == MouseButton.Left) this.DragMove();
        }

        private void BtnClo_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnQd_Click(object sender, RoutedEventArgs e)
        {
            // Same as the close button; no DialogResult is set.
            this.Close();
        }
    }
}
