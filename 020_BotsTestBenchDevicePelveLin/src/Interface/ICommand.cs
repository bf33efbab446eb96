namespace Bots.TestBench.Device.PelveLin.Interface {
    /// <summary>
    /// A request the dispatcher sends; CppiV3Telegram builds its bytes.
    /// </summary>
    public interface ICommand {
    }
}
