// Namespaces that files name in their using lines and that hold nothing of their own.
namespace WorkOrder.Business { }
namespace WorkOrder.Service { }
namespace WorkOrder.ViewModel.ViewModels { }
namespace WorkOrder.Shared { }
namespace WorkOrder.Services.Workorder { }
