using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Each value is the brightness percentage, in steps of 10 from 0 to 100. UnKnown is -1,
    /// outside that range, and a number between two steps has no name.
    /// </summary>
    [Serializable]
    public enum BackLightLevel
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 亮度为0%
        /// </summary>
        _0 = 0,
        /// <summary>
        /// 亮度为10%
        /// </summary>
        _10 = 10,
        /// <summary>
        /// 亮度为20%
        /// </summary>
        _20 = 20,
        /// <summary>
        /// 亮度为30%
        /// </summary>
        _30 = 30,
        /// <summary>
        /// 亮度为40%
        /// </summary>
        _40 = 40,
        /// <summary>
        /// 亮度为50%
        /// </summary>
        _50 = 50,
        /// <summary>
        /// 亮度为60%
        /// </summary>
        _60 = 60,
        /// <summary>
        /// 亮度为70%
        /// </summary>
        _70 = 70,
        /// <summary>
        /// 亮度为80%
        /// </summary>
        _80 = 80,
        /// <summary>
        /// 亮度为90%
        /// </summary>
        _90 = 90,
        /// <summary>
        /// 亮度为100%
        /// </summary>
        _100 = 100,
    }
}
