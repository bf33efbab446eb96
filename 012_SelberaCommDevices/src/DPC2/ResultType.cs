namespace Selbera.Comm.Devices.DPC2
{
    //检定结果类型
    public enum ResultType
    {
        //未调节
        AsFound = 0,
        //已调节
        AsLeft = 1,
    }
}
