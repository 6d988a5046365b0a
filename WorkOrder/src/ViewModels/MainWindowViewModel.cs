/*
 * Holds main-window state for the view: the exit command awaits ExitInteraction so a handler the
 * view registers can close the window, and the zoom command copies its argument into the bindable
 * Zoom property.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;

namespace WorkOrder.ViewModels;

public class MainWindowViewModel : ViewModelBase
{
    private double _zoom = 1;

    public MainWindowViewModel()
    {
        ExitCommand = ReactiveCommand.CreateFromTask(OnExit);
        ZoomCommand = ReactiveCommand.CreateFromTask<double, Unit>(OnZoom);
    }

    public ReactiveCommand<Unit, Unit> ExitCommand { get; }
    public ReactiveCommand<double, Unit> ZoomCommand { get; }

    public Interaction<Unit, Unit> ExitInteraction { get; } = new();

    public double Zoom
    {
        get => _zoom;
        // Raises PropertyChanged only when the new value differs from the stored one.
        set => this.RaiseAndSetIfChanged(ref _zoom, value);
    }

    private async Task OnExit() => await ExitInteraction.Handle(Unit.Default);
    
    private async Task<Unit> OnZoom(double zoom)
    {
        Zoom = zoom;
        await Task.CompletedTask;
        return Unit.Default;
    }
}
