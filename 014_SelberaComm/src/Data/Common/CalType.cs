using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// MCAL is 0 and SCAL is 1 by position, so reordering them changes the stored values.
    /// </summary>
    [Serializable]
    public enum CalType
    {
        /// <summary>
        /// 手动校准
        /// </summary>
        MCAL,
        /// <summary>
        /// 自动校准
        /// </summary>
        SCAL
    }
}
