using System;

namespace Bots.TestBench.MVVM.Windows.Messages
{
    /// <summary>
    /// What a window the visualizer showed reports when it closes.
    /// </summary>
    public class UICompletedEventArgs : EventArgs
    {
    }
}
