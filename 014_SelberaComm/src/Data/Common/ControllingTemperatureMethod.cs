/*
 * Ways of controlling temperature, numbered 0 to 2 in the declared order.
 */
namespace Selbera.Comm.Data.Common
{
    public enum ControllingTemperatureMethod
    {
        Inner,
        External,
        External_Diff
    }
}
