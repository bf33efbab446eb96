// Namespaces the DPG2 files name in their usings; no type of this library lives in them.
namespace Selbera.Comm.Data.DPG2.Datas { }
namespace Selbera.Comm.Data.Enums { }
namespace Selbera.Comm.Devices.DPG2.Data.Controllers { }
namespace Selbera.Comm.Devices.SCPI { }
