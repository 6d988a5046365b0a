// Stands in for the UI library's PopupService: snackbars and confirm dialogs, shown by MxApp.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BlazorComponent;

namespace Mxl.Blazor
{
    public interface IPopupService
    {
        Task EnqueueSnackbarAsync(string content, AlertTypes type = AlertTypes.None, bool closeable = false, int timeout = 5000);
        Task<bool> ConfirmAsync(string title, string content);
        Task<bool> ConfirmAsync(string title, string content, AlertTypes type);
    }

    public class Snackbar
    {
        public string Content { get; set; }
        public AlertTypes Type { get; set; }
        public bool Closeable { get; set; }
    }

    public class Confirm
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public AlertTypes Type { get; set; }
        public TaskCompletionSource<bool> Result { get; } = new();
    }

    public class PopupService : IPopupService
    {
        public List<Snackbar> Snackbars { get; } = new();
        public List<Confirm> Confirms { get; } = new();

        /// <summary>Raised when a snackbar or confirm comes or goes; MxApp re-renders.</summary>
        public event Action Changed;

        public async Task EnqueueSnackbarAsync(string content, AlertTypes type = AlertTypes.None, bool closeable = false, int timeout = 5000)
        {
            var bar = new Snackbar { Content = content, Type = type, Closeable = closeable };
            lock (Snackbars) Snackbars.Add(bar);
            Changed?.Invoke();
            if (timeout > 0) _ = Task.Delay(timeout).ContinueWith(_ => Close(bar));
            await Task.CompletedTask;
        }

        public void Close(Snackbar bar)
        {
            lock (Snackbars) Snackbars.Remove(bar);
            Changed?.Invoke();
        }

        public Task<bool> ConfirmAsync(string title, string content) => ConfirmAsync(title, content, AlertTypes.None);

        public Task<bool> ConfirmAsync(string title, string content, AlertTypes type)
        {
            var c = new Confirm { Title = title, Content = content, Type = type };
            lock (Confirms) Confirms.Add(c);
            Changed?.Invoke();
            return c.Result.Task;
        }

        public void Answer(Confirm c, bool ok)
        {
            lock (Confirms) Confirms.Remove(c);
            Changed?.Invoke();
            c.Result.TrySetResult(ok);
        }
    }
}
