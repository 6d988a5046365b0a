using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using Avalonia.Threading;

namespace WorkOrder.Services
{
    /// <summary>
    /// Open and save dialogs of the desktop main window (Avalonia); each returns the chosen path, or
    /// empty when cancelled. Without a desktop window (the program shown in a browser) the files are
    /// those of the folder that WORKORDER_C3_FILES names, else of the working folder: a save gets the
    /// suggested name there, an open the newest file of the type.
    /// </summary>
    public class AvaloniaFileService
    {
        public Task<string> SelectJsonFile() => Open("JSON", "*.json");
        public Task<string> SaveJsonFile(string name) => Save(name, "JSON", "*.json");
        public Task<string> SaveBinFile(string name) => Save(name, "BIN", "*.bin");
        public Task<string> SelectExcelFile() => Open("Excel", "*.xlsx");
        public Task<string> SaveExcelFile(string name) => Save(name, "Excel", "*.xlsx");

        private static TopLevel MainWindow =>
            (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;

        public static string Folder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("WORKORDER_C3_FILES");
                dir = string.IsNullOrEmpty(dir) ? Environment.CurrentDirectory : dir;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        private static IReadOnlyList<FilePickerFileType> Types(string kind, string pattern) =>
            new[] { new FilePickerFileType(kind) { Patterns = new[] { pattern } } };

        private static async Task<string> Open(string kind, string pattern)
        {
            var window = MainWindow;
            if (window == null)
                return new DirectoryInfo(Folder).GetFiles(pattern).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()?.FullName ?? string.Empty;
            var files = await Dispatcher.UIThread.InvokeAsync(() => window.StorageProvider.OpenFilePickerAsync(
                new FilePickerOpenOptions { AllowMultiple = false, FileTypeFilter = Types(kind, pattern) }));
            return files.FirstOrDefault()?.TryGetLocalPath() ?? string.Empty;
        }

        private static async Task<string> Save(string name, string kind, string pattern)
        {
            var window = MainWindow;
            if (window == null)
                return Path.Combine(Folder, name);
            var file = await Dispatcher.UIThread.InvokeAsync(() => window.StorageProvider.SaveFilePickerAsync(
                new FilePickerSaveOptions { SuggestedFileName = name, FileTypeChoices = Types(kind, pattern) }));
            return file?.TryGetLocalPath() ?? string.Empty;
        }
    }
}
