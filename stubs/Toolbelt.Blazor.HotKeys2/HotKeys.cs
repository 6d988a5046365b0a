// Stands in for Toolbelt.Blazor.HotKeys2: HotKeys.CreateContext().Add(mod, code, action, exclude) and
// Dispose. Each key is handed to the page's script (window.hotKeys2, in the host page), which reports a
// matching keydown outside the excluded elements; the key's action runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace Toolbelt.Blazor.HotKeys2
{
    [Flags]
    public enum ModCode { None = 0, Alt = 1, Ctrl = 2, Shift = 4, Meta = 8 }

    [Flags]
    public enum Exclude { None = 0, InputText = 1, InputNonText = 2, TextArea = 4, ContentEditable = 8 }

    /// <summary>A key by its KeyboardEvent.code name, e.g. "KeyO".</summary>
    public readonly struct Code
    {
        public string Value { get; }
        public Code(string value) => Value = value;
        public static readonly Code O = new("KeyO");
    }

    public class HotKeys
    {
        private readonly IJSRuntime _js;
        public HotKeys(IJSRuntime js) => _js = js;

        public HotKeysContext CreateContext() => new HotKeysContext(_js);
    }

    public class HotKeysContext : IDisposable
    {
        private readonly IJSRuntime _js;
        private readonly List<(ModCode Mod, Code Code, Action Action, Exclude Exclude)> _keys = new();
        private DotNetObjectReference<HotKeysContext> _ref;

        internal HotKeysContext(IJSRuntime js) => _js = js;

        public HotKeysContext Add(ModCode mod, Code code, Action action, string description = "", Exclude exclude = Exclude.None)
        {
            _keys.Add((mod, code, action, exclude));
            _ref ??= DotNetObjectReference.Create(this);
            _ = AddToPage(mod, code, exclude);
            return this;
        }

        private async Task AddToPage(ModCode mod, Code code, Exclude exclude)
        {
            try { await _js.InvokeVoidAsync("hotKeys2.add", _ref, (int)mod, code.Value, (int)exclude); }
            catch (Exception e) { Console.Error.WriteLine("HotKeys: " + e.Message); }
        }

        /// <summary>Called by the page for a matching keydown: modifiers as ModCode flags and the key's code.</summary>
        [JSInvokable]
        public void OnKeyDown(int mod, string code)
        {
            foreach (var k in _keys.Where(k => (int)k.Mod == mod && k.Code.Value == code).ToList())
                k.Action();
        }

        public void Dispose()
        {
            _keys.Clear();
            if (_ref != null) _ = _js.InvokeVoidAsync("hotKeys2.detach", _ref).AsTask().ContinueWith(_ => _ref.Dispose());
        }
    }
}
