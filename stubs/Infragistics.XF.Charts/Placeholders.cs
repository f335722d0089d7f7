// Stands in for Infragistics namespaces the app imports but takes no type from (gauges, primitives, native charts).
namespace Infragistics.Collections { internal static class Placeholder { } }
namespace Infragistics.Controls.Charts { internal static class Placeholder { } }
namespace Infragistics.Controls.Gauges { internal static class Placeholder { } }
namespace Infragistics.XF.Gauges { internal static class Placeholder { } }
namespace Infragistics.XamarinForms.Controls.Gauges.RadialGauge { internal static class Placeholder { } }
namespace Infragistics.XamarinForms.Controls.Primitives { internal static class Placeholder { } }
namespace Infragistics.XamarinForms.Gauges { internal static class Placeholder { } }
