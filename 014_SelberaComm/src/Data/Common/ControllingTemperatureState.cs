/*
 * Temperature control states are numbered 0 to 4, and None is -1.
 */
namespace Selbera.Comm.Data.Common
{
    public enum ControllingTemperatureState
    {
        None = -1,
        Measure = 0,//测量
        AutoControl = 1,//恒温
        SemiAutoControl = 2,
        Manual = 3,
        Maintenace = 4
    }
}
