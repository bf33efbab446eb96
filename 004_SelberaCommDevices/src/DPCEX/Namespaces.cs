// Namespaces that DPCEX's usings and aliases name but that hold no types in this library.
namespace Selbera.Utilities { }
namespace Selbera.Comm.Data.LogDataIntegration { }
namespace Selbera.Comm.Data.Device.Parameter.Common { }
namespace Selbera.Comm.Devices.Response { }
namespace Selbera.Comm.Devices.DPCEX.CommunicationKit { }
namespace Selbera.Comm.Devices.DPCEX.Types.EnumType { }
namespace Selbera.Comm.Devices.DPCEX.Types.Hash { }
namespace Selbera.Comm.Devices.DPCEX.Data.Common { }
namespace Selbera.Comm.Devices.DPCEX.Data.Communication { }
namespace Selbera.Comm.Devices.DPCEX.Data.Interface { }
