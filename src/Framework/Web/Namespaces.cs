// Namespaces of the framework that the module imports but takes nothing from.

namespace Lanravia.Common { }
namespace Lanravia.Exceptions { }
namespace Lanravia.Hash { }
namespace Lanravia.Http { }
namespace Lanravia.Config { }
namespace Lanravia.ActiveHelper { }
namespace Lanravia.ExcelHelper { }
namespace Lanravia.IBLL { }
namespace Lanravia.ModelCountResult { }
namespace Lanravia.QueryBuilder { }
namespace Lanravia.SMSDxjHelper { }
namespace Lanravia.UIBase { }
