// Named by the interfaces' usings; its types live in Selbera.Comm.Devices.
namespace Selbera.Comm.Core.Interface { }
