/*
 * Adds command execution on top of IClient. Execute sends a command and returns an iResult,
 * optionally under a policy; ExetuteNonQuery sends without returning a result; ExecuteScalar
 * returns a result without taking a command.
 */
using Selbera.Comm.Commander;

namespace Selbera.Comm.Core
{
    public interface ICommClient : IClient
    {
        iResult Execute(iCommand command);

        iResult Execute(iCommand command, iPolicy policy);

        void ExetuteNonQuery(iCommand command);

        void ExetuteNonQuery(iCommand command, bool clearAllBuffer = true);

        iResult ExecuteScalar();

        iResult ExecuteScalar(iPolicy policy);
    }
}
