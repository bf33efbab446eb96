namespace Bots.TestBench.Device.PelveLin.Interface {
    /// <summary>
    /// What the dispatcher hands back; CppiV3Telegram parsed from the reply.
    /// </summary>
    public interface IResponse {
    }
}
