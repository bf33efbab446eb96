namespace Selbera.Resources.Common
{
    /// <summary>
    /// Shows a MessageBoxPrompt as a modal dialog (called by TextBoxWithUnit).
    /// </summary>
    public static class MessageBoxNew
    {
        public static bool? ShowDialog(string title, string contentTitle, string msg)
        {
            return new MessageBoxPrompt(title, contentTitle, msg).ShowDialog();
        }
    }
}
