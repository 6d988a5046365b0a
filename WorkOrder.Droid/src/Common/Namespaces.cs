// Namespaces that the app's files name in using lines and that hold nothing the app uses.
namespace WorkOrder.Common { }
namespace WorkOrder.Dependencies.MessageBox { }
namespace WorkOrder.Resources { }
namespace WorkOrder.Droid.Helpers.Exceptions { }
namespace WorkOrder.ViewModels.FilterPanel { }
namespace WorkOrder.Models.Props.FilterPanel { }
namespace WorkOrder.Helpers.Extentions { }
namespace WorkOrder.Services.Util.Threading { }
namespace WorkOrder.Services.Interface.ResponseData { }
namespace WorkOrder.Droid.Util { }
namespace WorkOrder.Model { }
