using System;

namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// Turns a read's bytes into typed values, passing a failed read's results and error on.
    /// </summary>
    public class ByteTransformHelper
    {
        public static iResponse<T> GetResultFromBytes<T>(iResponse<byte[]> result, Func<byte[], T> translator)
        {
            if (!result.IsCorrect) return new iResponse<T>(result.Content, result.ErrorCode);
            return new iResponse<T>(result.Content, translator(result.Result));
        }

        /// <summary>
        /// 取数组结果的第一个值
        /// </summary>
        public static iResponse<T> GetResultFromArray<T>(iResponse<T[]> result)
        {
            if (!result.IsCorrect) return new iResponse<T>(result.Content, result.ErrorCode);
            return new iResponse<T>(result.Content, result.Result[0]);
        }
    }
}
