/*
 * Fixed Chinese texts for the terminal's window title, buttons and column headers, read as static
 * properties.
 */
namespace Bots.Terminal.App.Properties
{
    /// <summary>
    /// The windows' texts.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// The main window's title.
        /// </summary>
        public static string MainTitle => "固件升级终端";
        public static string Scan => "扫描";
        public static string StopScan => "停止扫描";
        public static string Upgrade => "升级";
        public static string StopUpgrade => "停止升级";
        public static string SelectAll => "全选";
        public static string Selected => "选择";
        public static string Index => "序号";
        public static string Module => "模块";
        public static string Item => "型号";
        public static string Port => "端口";
        public static string UpgradeSettings => "升级设置";
        public static string Name => "名称";
        public static string CurrentVersion => "当前版本";
        public static string UpgradeVersion => "升级版本";
        /// <summary>
        /// The header of the result column. Its cells show UpgradeResults, which builds a new array
        /// on each read and is indexed by the result's int value, so 1 gives the failed text.
        /// </summary>
        public static string Result => "升级结果";
        /// <summary>By UpgradeResult value: unknown (not finished), failed, completed.</summary>
        public static string[] UpgradeResults => new[] { string.Empty, "升级失败", "升级成功" };
    }
}
