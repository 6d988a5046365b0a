// Stands in for BlazorDatasheet: an in-memory sheet with the members the program's Test page calls
// (cells with value, type, format and formula; row/column insert, remove and headings; merges, formats,
// validators, conditional formats; batch and history switches). The Datasheet component is a type only.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BlazorDatasheet.Core.Formats;
using BlazorDatasheet.Core.Validation;
using BlazorDatasheet.DataStructures.Geometry;
using Microsoft.AspNetCore.Components;

namespace BlazorDatasheet
{
    /// <summary>
    /// This stub has no markup, so it renders nothing; the library's Datasheet draws the sheet as
    /// an editable grid.
    /// </summary>
    public class Datasheet : ComponentBase
    {
        [Parameter] public BlazorDatasheet.Core.Data.Sheet Sheet { get; set; }
    }
}

namespace BlazorDatasheet.Render { internal static class Marker { } }

namespace BlazorDatasheet.DataStructures.Geometry
{
    public record CellPosition(int row, int col);

    public class Region
    {
        public Region(int rowStart, int rowEnd, int colStart, int colEnd) { Top = rowStart; Bottom = rowEnd; Left = colStart; Right = colEnd; }
        public int Top { get; }
        public int Bottom { get; }
        public int Left { get; }
        public int Right { get; }
        public CellPosition TopLeft => new(Top, Left);
        public bool Contains(int row, int col) => row >= Top && row <= Bottom && col >= Left && col <= Right;
    }
}

namespace BlazorDatasheet.Core.Formats
{
    public class CellFormat
    {
        public string StringFormat { get; set; }
        public string BackgroundColor { get; set; }
        public string TextAlign { get; set; }
    }

    public abstract class ConditionalFormat { }
}

namespace BlazorDatasheet.Core.Formats.DefaultConditionalFormats
{
    public class NumberScaleConditionalFormat : ConditionalFormat
    {
        public NumberScaleConditionalFormat(Color low, Color high) { Low = low; High = high; }
        public Color Low { get; }
        public Color High { get; }
    }
}

namespace BlazorDatasheet.Core.Validation
{
    public interface IDataValidator { bool IsValid(object value); }

    public class SourceValidator : IDataValidator
    {
        public SourceValidator(List<string> source, bool isStrict) { ValidationSource = source; IsStrict = isStrict; }
        public List<string> ValidationSource { get; }
        public bool IsStrict { get; }
        public bool IsValid(object value) => !IsStrict || ValidationSource.Contains(value?.ToString());
    }

    public class NumberValidator : IDataValidator
    {
        public NumberValidator(bool isStrict) => IsStrict = isStrict;
        public bool IsStrict { get; }
        public bool IsValid(object value) => !IsStrict || value == null || double.TryParse(value.ToString(), out _);
    }
}

namespace BlazorDatasheet.Core.Data
{
    public class Cell
    {
        public object Value { get; set; }
        public string Type { get; set; } = "text";
        public CellFormat Format { get; set; }
        public string Formula { get; set; }
    }

    public class CellStore
    {
        internal Dictionary<(int, int), Cell> Cells = new();
        public List<Region> Merges { get; } = new();
        public Cell this[int row, int col] => Cells.TryGetValue((row, col), out var c) ? c : Cells[(row, col)] = new Cell();
        public void Merge(Region region) => Merges.Add(region);

        /// <summary>Moves the cells at or after index (rows or columns) by delta; cells in removed lines go.</summary>
        internal void Shift(bool rows, int index, int delta)
        {
            Cells = Cells.Where(kv => delta > 0 || (rows ? kv.Key.Item1 : kv.Key.Item2) is var i && (i < index || i >= index - delta))
                .ToDictionary(kv => (rows ? kv.Key.Item1 : kv.Key.Item2) >= index
                    ? (rows ? (kv.Key.Item1 + delta, kv.Key.Item2) : (kv.Key.Item1, kv.Key.Item2 + delta)) : kv.Key, kv => kv.Value);
        }
    }

    public class Lines
    {
        private readonly Sheet _sheet;
        private readonly bool _rows;
        internal Lines(Sheet sheet, bool rows) { _sheet = sheet; _rows = rows; }
        public Dictionary<int, string> Headings { get; } = new();

        /// <summary>
        /// Here only the cell contents and the row or column count move; merges, formats,
        /// validators, conditional formats and headings stay at their old indexes, whereas the
        /// library shifts them along with the cells.
        /// </summary>
        public void InsertAt(int index, int count) { _sheet.Cells.Shift(_rows, index, count); _sheet.Resize(_rows, count); }
        public void InsertRowAt(int index, int count) => InsertAt(index, count);
        public void RemoveAt(int index, int count) { _sheet.Cells.Shift(_rows, index, -count); _sheet.Resize(_rows, -count); }
        public void SetHeadings(int start, int end, string heading)
        {
            for (int i = start; i <= end; i++) Headings[i] = heading;
        }
    }

    public class Selection
    {
        public Region ActiveRegion { get; set; }
    }

    public class CommandManager
    {
        public bool HistoryPaused { get; private set; }
        public void PauseHistory() => HistoryPaused = true;
        public void ResumeHistory() => HistoryPaused = false;
    }

    public class ValidatorStore
    {
        public Dictionary<(int, int), List<IDataValidator>> Items { get; } = new();
        public void Add(int row, int col, IDataValidator validator)
        {
            if (!Items.TryGetValue((row, col), out var list)) Items[(row, col)] = list = new();
            list.Add(validator);
        }
    }

    public class ConditionalFormatStore
    {
        public List<(Region, ConditionalFormat)> Items { get; } = new();
        public void Apply(Region region, ConditionalFormat format) => Items.Add((region, format));
    }

    public class Sheet
    {
        public Sheet(int rows, int cols)
        {
            NumRows = rows;
            NumCols = cols;
            Rows = new Lines(this, true);
            Columns = new Lines(this, false);
        }

        public int NumRows { get; private set; }
        public int NumCols { get; private set; }
        public CellStore Cells { get; } = new();
        public Lines Rows { get; }
        public Lines Columns { get; }
        public Selection Selection { get; } = new();
        public CommandManager Commands { get; } = new();
        public ValidatorStore Validators { get; } = new();
        public ConditionalFormatStore ConditionalFormats { get; } = new();
        public List<(Region, CellFormat)> Formats { get; } = new();
        public bool IsBatching { get; private set; }

        internal void Resize(bool rows, int delta) { if (rows) NumRows += delta; else NumCols += delta; }
        /// <summary>
        /// Here batching only sets IsBatching; the library also holds back its change notifications
        /// until EndBatchUpdates and then raises them once.
        /// </summary>
        public void BatchUpdates() => IsBatching = true;
        public void EndBatchUpdates() => IsBatching = false;
        public void SetFormat(Region region, CellFormat format) => Formats.Add((region, format));
    }
}
