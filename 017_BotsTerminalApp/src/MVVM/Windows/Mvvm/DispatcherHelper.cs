using System;
using System.Windows;

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    /// <summary>
    /// Runs code on the application's UI thread.
    /// </summary>
    public static class DispatcherHelper
    {
        /// <summary>
        /// Runs the action at once on the UI thread, or waits while the UI thread runs it.
        /// </summary>
        public static void CheckInvoke(Action action)
        {
            if (Application.Current.Dispatcher.CheckAccess())
                action();
            else
                Application.Current.Dispatcher.Invoke(action);
        }
    }
}
