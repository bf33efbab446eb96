/*
 * Callback for arriving data; it carries no data, so handlers read from the client themselves.
 */
namespace Selbera.Comm.Core
{
    public delegate void DataReceivedEventHandler();
}
