/*
 * Four test kinds with implicit values 0 to 3 in declared order.
 */
namespace Selbera.Comm.Devices.DPCEX
{
    public enum TestType
    {
        BadPointTest,
        TouchTest,
        KeyBoardTest,
        BezzerTest
    }
}
