using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace WorkOrder.Services
{
    /// <summary>
    /// The browser's sessionStorage of the page that shows the program: login, port, model and return
    /// address of this session, kept across a reload. Values are stored as JSON.
    /// </summary>
    public class SessionStorageService : ISessionStorageService
    {
        private static readonly JsonSerializerOptions s_json = new() { IncludeFields = true };
        private readonly IJSRuntime _js;

        public SessionStorageService(IJSRuntime js) => _js = js;

        protected virtual string Store => "sessionStorage";

        public async Task<T> GetItem<T>(string key)
        {
            var json = await _js.InvokeAsync<string>(Store + ".getItem", key);
            return json == null ? default : JsonSerializer.Deserialize<T>(json, s_json);
        }

        public async Task SetItem<T>(string key, T value) =>
            await _js.InvokeVoidAsync(Store + ".setItem", key, JsonSerializer.Serialize(value, s_json));

        public async Task RemoveItem(string key) => await _js.InvokeVoidAsync(Store + ".removeItem", key);
    }

    /// <summary>
    /// The browser's localStorage: application settings such as the recent devices, kept across runs.
    /// </summary>
    public class LocalStorageService : SessionStorageService, ILocalStorageService
    {
        public LocalStorageService(IJSRuntime js) : base(js) { }

        protected override string Store => "localStorage";
    }
}
