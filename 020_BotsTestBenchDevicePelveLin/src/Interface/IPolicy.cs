namespace Bots.TestBench.Device.PelveLin.Interface {
    /// <summary>
    /// How the dispatcher sends and waits; CppiV3Policy gives the timeout and delay.
    /// </summary>
    public interface IPolicy {
    }
}
