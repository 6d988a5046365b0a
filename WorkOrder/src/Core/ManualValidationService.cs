using System.Collections.Generic;

namespace WorkOrder.Services
{
    /// <summary>
    /// Validation messages of a form, by field key, added by the page's own checks.
    /// </summary>
    public class ManualValidationService
    {
        private readonly Dictionary<string, List<string>> _errors = new();

        public void AddError(string key, string message)
        {
            if (!_errors.TryGetValue(key, out var list))
                _errors[key] = list = new List<string>();
            list.Add(message);
        }

        public bool HasErrors(string key) => _errors.TryGetValue(key, out var list) && list.Count > 0;

        public string GetErrorMessage(string key) => HasErrors(key) ? string.Join(" ", _errors[key]) : string.Empty;

        public void ClearErrors() => _errors.Clear();
    }
}
