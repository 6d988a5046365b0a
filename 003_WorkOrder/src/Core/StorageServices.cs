using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace WorkOrder.Services
{
    /// <summary>
    /// Session settings of one browser connection (login, port, model, return address), kept in memory.
    /// Reads complete asynchronously, as the browser's storage does, so a component renders before the
    /// rest of its initialisation runs.
    /// </summary>
    public class SessionStorageService : ISessionStorageService
    {
        protected virtual ConcurrentDictionary<string, object> Items { get; } = new();

        public async Task<T> GetItem<T>(string key)
        {
            await Task.Yield();
            return Items.TryGetValue(key, out var value) && value is T t ? t : default;
        }

        public Task SetItem<T>(string key, T value)
        {
            Items[key] = value;
            return Task.CompletedTask;
        }

        public Task RemoveItem(string key)
        {
            Items.TryRemove(key, out _);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Application settings (e.g. the recent devices), shared by every connection while the program runs.
    /// </summary>
    public class LocalStorageService : SessionStorageService, ILocalStorageService
    {
        private static readonly ConcurrentDictionary<string, object> s_items = new();
        protected override ConcurrentDictionary<string, object> Items => s_items;
    }
}
