// Namespaces the PGC2 files name in their usings that hold no types in this library.
namespace Selbera.Comm.Core.Protocals { }
namespace Selbera.Comm.Core.Protocals.Common { }
