/*
 * Raw-byte reply parsers; CPPIV3BaseDevice's byte OnExecute passes each reply payload to the
 * generic one.
 */
namespace Selbera.Comm.Devices
{
    public delegate bool AnalyseReturnValueHandler_Byte(byte[] returnValue);
    public delegate bool AnalyseReturnValueHandler_Byte_Check<T>(byte[] returnValue, T parameter);

    public delegate bool AnalyseReturnValueHandler_Byte<T>(byte[] returnValue, out T result);
}
