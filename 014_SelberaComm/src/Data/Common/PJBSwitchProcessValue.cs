namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// 用于存储开关量的对象
    /// </summary>
    public struct PJBSwitchProcessValue
    {
        /// <summary>
        /// 声道
        /// </summary>
        public int Channel { get; set; }

        /// <summary>
        /// 高触点状态
        /// </summary>
        public OpenCloseState HighActionState { get; set; }

        /// <summary>
        /// 低触点状态
        /// </summary>
        public OpenCloseState LowActionState { get; set; }

        /// <summary>
        /// 初始化对象
        /// </summary>
        /// <param name="channel">压力值</param>
        /// <param name="highSwitchState">高触点</param>
        /// <param name="lowSwitchState">低触点</param>
        public PJBSwitchProcessValue(int channel, OpenCloseState highSwitchState, OpenCloseState lowSwitchState)
        {
            Channel = channel;
            HighActionState = highSwitchState;
            LowActionState = lowSwitchState;
        }

        /// <summary>
        /// 获取一个定义为空的对象
        /// </summary>
        public static PJBSwitchProcessValue Empty
        {
            // Returns the default struct, with Channel 0 and both states at their default enum
            // values.
            get { return  new PJBSwitchProcessValue(); }
        }
        /// <summary>
        /// 是否为空的数据信息
        /// </summary>
        /// <returns>结果</returns>
        public bool IsEmpty()
        {
            // Only Channel decides emptiness, so a real record needs a non-zero channel whatever
            // its contact states.
            return Channel == 0;
        }
    }
}
