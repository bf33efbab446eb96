/*
 * Declares command execution that returns a response, taking the client and policy explicitly or
 * leaving them to the implementation in the shorter overloads.
 */
namespace Bots.TestBench.Device.PelveLin.Interface {
    public interface IDispatcher {
        ICommClient Client { get; }
        IPolicy DefaultPolicy { get; set; }
        IResponse Execute(ICommand command);
        IResponse Execute(ICommand command, IPolicy policy);
        IResponse Execute(ICommClient client, ICommand command, IPolicy policy);
    }
}
