using System;
using System.Windows;
using Bots.TestBench.MVVM.Windows.Messages;

namespace Bots.TestBench.MVVM.Windows.Interfaces
{
    /// <summary>
    /// Shows the window registered for a key with a view model, so view models name windows by key.
    /// </summary>
    public interface IUIVisualizer
    {
        /// <summary>
        /// Shows a new window of the key's type with state as its DataContext; completed is called
        /// when the window closes.
        /// </summary>
        Window Show(string key, object state, EventHandler<UICompletedEventArgs> completed);
    }
}
