namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Loaded { internal class ZZ1 {} }
namespace Kontur.Forms.PropertiesCollector.Mechanics.Helpers { internal class ZZ2 {} }
namespace Kontur.Forms.PropertiesCollector.Mechanics.Utils { internal class ZZ3 {} }
namespace Kontur.Forms.PropertiesCollector.Mechanics.FilterMatch { internal class ZZ4 {} }
namespace Kontur.Forms.Flash.Utils.Collections.Generators { internal class ZZ5 {} }
