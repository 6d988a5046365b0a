// Stands in for namespaces of the UI library that the program names in using lines without using a type
// from them; each holds one internal marker so that the namespace exists.
namespace BlazorComponent.Web { internal static class Marker { } }
namespace Mxl.Web { internal static class Marker { } }
namespace Mxl.Web.Util { internal static class Marker { } }
namespace Mxl.Web.Utils { internal static class Marker { } }
namespace Mxl.Web.Extensions { internal static class Marker { } }
namespace Mxl.Web.Events { internal static class Marker { } }
namespace Mxl.Web.Enum { internal static class Marker { } }
namespace Mxl.Web.Interfaces { internal static class Marker { } }
namespace Mxl.Web.Layout { internal static class Marker { } }
namespace Mxl.Web.Models { internal static class Marker { } }
namespace Mxl.Blazor.Themes { internal static class Marker { } }
namespace Mxl.Utils { internal static class Marker { } }
