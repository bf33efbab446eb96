/*
 * Reply-parsing callbacks that take a single reply string and report their own error code
 * alongside success, instead of working on a string array.
 */
namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 返回结果处理回调委托
    /// </summary>
    /// <param name="returnValue">收到的数据</param>
    /// <param name="errCode">返回的错误种类</param>
    /// <returns></returns>
    public delegate bool AnalyseReturnValueHandler_Fluke(string returnValue, out iErrorCode errCode);
    /// <summary>
    /// Also receives an expected value to check the reply against.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Fluke_Check<T>(string returnValue, T parameter, out iErrorCode errCode);

    public delegate bool AnalyseReturnValueHandler_Fluke<T>(string returnValue, out T result, out iErrorCode errCode);
}
