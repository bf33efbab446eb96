// Namespaces the CDP files name in their usings; no type of this library lives in them.
namespace Selbera.Comm.Commander.Common { }
namespace Selbera.Comm.Commander.V2 { }
namespace Selbera.Comm.DataModels { }
namespace Selbera.Comm.Data.OnlineCal { }
namespace Selbera.Comm.Data.PMKTestUnit { }
namespace Selbera.Comm.Protocols { }
