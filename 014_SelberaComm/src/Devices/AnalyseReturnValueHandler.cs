namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 返回结果处理回调委托
    /// </summary>
    /// <param name="returnValue"></param>
    /// <returns></returns>
    public delegate bool AnalyseReturnValueHandler(string[] returnValue);
    /// <summary>
    /// The Check variant only returns pass or fail against the given parameter. CPPI V3 OnExecute
    /// uses the out-T form with a one-element array.
    /// </summary>
    public delegate bool AnalyseReturnValueHandler_Check<T>(string[] returnValue,T parameter);

    /// <summary>
    /// 返回结果处理回调委托 
    /// </summary>
    /// <typeparam name="T">返回结果封装类型</typeparam>
    /// <param name="returnValue">返回结果</param>
    /// <param name="result">返回结果对象，它作为返回值，返回给用户，让用户看到具体的处理结果</param>
    /// <returns>处理是否成功</returns>
    public delegate bool AnalyseReturnValueHandler<T>(string[] returnValue, out T result);
}
