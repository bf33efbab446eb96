// Namespaces the DPC2 files name in their usings that hold no types in this library.
namespace Selbera.Comm.Common.Resources { }
namespace Selbera.Comm.Core.Exceptions { }
namespace Selbera.Comm.Data.Instrument { }
namespace Selbera.Comm.Data.Interface { }
namespace Selbera.Comm.Data.SADS_DataLogger { }
namespace Selbera.Comm.Devices.Attrib { }
namespace Selbera.Comm.Devices.DPSEx { }
namespace Selbera.Comm.Devices.TCPClient { }
namespace Selbera.Comm.HartProtocal.Data { }
namespace Selbera.Comm.Usb { }
namespace Selbera.Comm.Utils { }
namespace Selbera.Protobuf.IM50 { }
namespace Selbera.Utility { }
namespace Cypress.USB { }
