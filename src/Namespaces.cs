/*
 * Namespaces that some scripts open with "using" (Structs in CountDown, EnumKeys in UDG_Result,
 * UIAnimation in AchievementManager). The types those scripts use are global, because other
 * scripts use them without the using, so the namespaces hold nothing.
 */

namespace Structs { }
namespace EnumKeys { }
namespace UIAnimation { }
