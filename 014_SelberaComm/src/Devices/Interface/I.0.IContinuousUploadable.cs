using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：设备连续上传类型支持接口
    /// </summary>
    public interface IContinuousUploadable
    {
        /// <summary>
        /// 设置连续上传状态
        /// </summary>
        /// <param name="state">连续上传状态</param>
        /// <returns></returns>
        iResponse SetContinuousUploadState(OpenCloseState state);

        /// <summary>
        /// 开启连续上传
        /// </summary>
        /// <returns></returns>
        iResponse StartContinuousUpload();

        /// <summary>
        /// 关闭连续上传
        /// </summary>
        /// <returns></returns>
        iResponse StopContinuousUpload();
    }
}
