using System;

namespace Bots.TestBench.MVVM.Windows.Messages
{
    /// <summary>
    /// What a window the visualizer showed reports when it closes: the view model it was shown with.
    /// </summary>
    public class UICompletedEventArgs : EventArgs
    {
        public UICompletedEventArgs(object state)
        {
            State = state;
        }

        public object State { get; private set; }
    }
}
