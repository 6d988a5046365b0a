/*
 * Shared base for view models, giving them ReactiveObject's property-change notification.
 */
using ReactiveUI;

namespace WorkOrder.ViewModels;

public class ViewModelBase: ReactiveObject;
