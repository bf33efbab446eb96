// 其他部分以 using 引用、但本库没有类型的 Selbera.Domain 命名空间
namespace Selbera.Domain.CalculateUtils { }
namespace Selbera.Domain.Chemistry { }
namespace Selbera.Domain.Comm { }
namespace Selbera.Domain.Common { }
namespace Selbera.Domain.Electro { }
namespace Selbera.Domain.Electronics { }
namespace Selbera.Domain.HVAC { }
namespace Selbera.Domain.I_O { }
namespace Selbera.Domain.Instruments { }
namespace Selbera.Domain.Light { }
namespace Selbera.Domain.Metrology { }
namespace Selbera.Domain.Other { }
namespace Selbera.Domain.Output { }
namespace Selbera.Domain.Pneumatic { }
namespace Selbera.Domain.StateMachines { }
namespace Selbera.Domain.Unity { }
namespace Selbera.Domain.Util { }
