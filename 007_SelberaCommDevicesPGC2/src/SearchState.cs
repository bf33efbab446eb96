/*
 * Search states; Stop and Zero take the implicit values 1 and 2.
 */
namespace Selbera.Comm.Devices.PGC2
{
    public enum SearchState
    {
        Start  = 0,

        Stop,

        Zero 
    }
}
