/*
 * Keeps window types by key and, on Show, creates one with the state as its DataContext. Register
 * must come first: an unknown key throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Bots.TestBench.MVVM.Windows.Interfaces;
using Bots.TestBench.MVVM.Windows.Messages;

namespace Bots.TestBench.MVVM.Windows
{
    /// <summary>
    /// The windows the application registered, by key.
    /// </summary>
    public class UIVisualizer : IUIVisualizer
    {
        private readonly Dictionary<string, Type> windows = new Dictionary<string, Type>();

        public void Register(string key, Type windowType)
        {
            // Registering a key again replaces its type.
            windows[key] = windowType;
        }

        public Window Show(string key, object state, EventHandler<UICompletedEventArgs> completed)
        {
            // The window type needs a parameterless constructor.
            Window win = (Window)Activator.CreateInstance(windows[key]);
            win.DataContext = state;
            if (completed != null)
                win.Closed += (s, e) => completed(win, new UICompletedEventArgs());
            // Modeless, so Show returns at once.
            win.Show();
            return win;
        }
    }
}
