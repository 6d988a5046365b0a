// Stands in for Xamarin.iOS's UITableView: rows come from its Source (RowsInSection, GetCell, ...); the device shows a
// window of rows (WillDisplay is called for each shown row, as scrolling would) and a tap calls RowSelected.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using iOSDevice;

namespace UIKit
{
    public class UITableView : UIScrollView
    {
        readonly Dictionary<string, Type> cellClasses = new Dictionary<string, Type>();
        readonly Dictionary<NSIndexPath, UITableViewCell> shown = new Dictionary<NSIndexPath, UITableViewCell>();
        readonly List<NSIndexPath> selected = new List<NSIndexPath>();

        public UITableView()
        {
        }

        public UITableView(CGRect frame) : base(frame)
        {
        }

        public UITableView(CGRect frame, UITableViewStyle style) : base(frame)
        {
            Style = style;
        }

        public UITableView(IntPtr handle) : base(handle)
        {
        }

        public static nfloat AutomaticDimension => -1;

        public UITableViewStyle Style { get; }
        public virtual UITableViewSource Source { get; set; }
        public virtual nfloat RowHeight { get; set; } = 44;
        public virtual nfloat EstimatedRowHeight { get; set; }
        public virtual UITableViewCellSeparatorStyle SeparatorStyle { get; set; } = UITableViewCellSeparatorStyle.SingleLine;
        public virtual UIEdgeInsets SeparatorInset { get; set; } = UIEdgeInsets.Zero;

        /// <summary>How many cells the device has asked the source for.</summary>
        internal int CellsMade { get; private set; }

        /// <summary>The first row that the device shows (the scroll position, in rows).</summary>
        public int FirstShownRow { get; internal set; }

        public virtual void RegisterNibForCellReuse(UINib nib, NSString reuseIdentifier)
        {
            cellClasses[reuseIdentifier] = nib?.ViewType;
        }

        public virtual void RegisterNibForCellReuse(UINib nib, string reuseIdentifier)
        {
            cellClasses[reuseIdentifier] = nib?.ViewType;
        }

        /// <summary>A new cell of the class registered for the identifier, else of the [Register] class of that name.</summary>
        public virtual UITableViewCell DequeueReusableCell(string identifier)
        {
            // Every call makes a new cell and none are reused, unlike UIKit, which hands back
            // cells that scrolled out of view.
            cellClasses.TryGetValue(identifier ?? string.Empty, out var type);
            return Loader.CreateCell(type, identifier);
        }

        public virtual nint NumberOfSections() => Source == null ? 0 : Source.NumberOfSections(this);
        public virtual nint NumberOfRowsInSection(nint section) => Source == null ? 0 : Source.RowsInSection(this, section);

        /// <summary>The rows are asked for again; as in UIKit, the selection is cleared.</summary>
        public virtual void ReloadData()
        {
            shown.Clear();
            selected.Clear();
        }

        public virtual void ReloadSections(NSIndexSet sections, UITableViewRowAnimation animation)
        {
            // All shown cells are dropped, not only those of the given sections, and the selection
            // is kept.
            shown.Clear();
        }

        /// <summary>More than one row stays selected; a tap on a selected row deselects it.</summary>
        public virtual bool AllowsMultipleSelection { get; set; }

        public virtual void DeselectRow(NSIndexPath indexPath, bool animated)
        {
            if (selected.Remove(indexPath) && shown.TryGetValue(indexPath, out var cell))
            {
                cell.SetSelected(false, animated);
            }
        }

        void Select(NSIndexPath indexPath)
        {
            selected.Add(indexPath);
            if (shown.TryGetValue(indexPath, out var cell))
            {
                cell.SetSelected(true, false);
            }
        }

        public virtual void ScrollToRow(NSIndexPath indexPath, UITableViewScrollPosition atScrollPosition, bool animated)
        {
            // The section and scroll position are ignored: row 2 of section 1 sets FirstShownRow
            // to 2, the same as row 2 of section 0. ContentOffset does not move and Scrolled is
            // not raised, unlike UIKit, which scrolls the row into view.
            FirstShownRow = (int)indexPath.Row;
        }

        public virtual UITableViewCell CellAt(NSIndexPath indexPath)
        {
            if (shown.TryGetValue(indexPath, out var cell))
            {
                return cell;
            }
            return null;
        }

        public virtual NSIndexPath IndexPathForCell(UITableViewCell cell) => shown.FirstOrDefault(pair => pair.Value == cell).Key;
        /// <summary>
        /// Every cell shown since the last reload is listed, including rows scrolled past, unlike
        /// UIKit, which lists only the cells on screen now.
        /// </summary>
        public virtual UITableViewCell[] VisibleCells => shown.OrderBy(pair => (long)pair.Key.Section).ThenBy(pair => (long)pair.Key.Row).Select(pair => pair.Value).ToArray();

        /// <summary>
        /// The rows the device shows: up to count rows from FirstShownRow on, over all sections; each shown cell
        /// comes from GetCell and gets WillDisplay, as a phone does when the row scrolls into view.
        /// </summary>
        internal List<(NSIndexPath path, UITableViewCell cell)> ShowRows(int count)
        {
            var rows = new List<(NSIndexPath, UITableViewCell)>();
            if (Source == null)
            {
                return rows;
            }
            int index = 0;
            var sections = (int)NumberOfSections();
            for (int section = 0; section < sections; section++)
            {
                var rowCount = (int)NumberOfRowsInSection(section);
                for (int row = 0; row < rowCount; row++, index++)
                {
                    if (index < FirstShownRow || rows.Count >= count)
                    {
                        continue;
                    }
                    var path = NSIndexPath.FromRowSection(row, section);
                    if (!shown.TryGetValue(path, out var cell))
                    {
                        CellsMade++;
                        cell = Source.GetCell(this, path);
                        if (cell != null)
                        {
                            shown[path] = cell;
                            Source.WillDisplay(this, cell, path);
                        }
                    }
                    rows.Add((path, cell));
                }
            }
            return rows;
        }

        internal int RowCount
        {
            get
            {
                int count = 0;
                var sections = (int)NumberOfSections();
                for (int section = 0; section < sections; section++)
                {
                    count += (int)NumberOfRowsInSection(section);
                }
                return count;
            }
        }

        internal NSIndexPath PathOfRow(int index)
        {
            var sections = (int)NumberOfSections();
            for (int section = 0; section < sections; section++)
            {
                var rowCount = (int)NumberOfRowsInSection(section);
                if (index < rowCount)
                {
                    return NSIndexPath.FromRowSection(index, section);
                }
                index -= rowCount;
            }
            return null;
        }

        internal void TapRow(NSIndexPath path)
        {
            if (Source == null)
            {
                return;
            }
            if (!Source.ShouldHighlightRow(this, path))
            {
                return;
            }
            if (AllowsMultipleSelection && selected.Contains(path))
            {
                DeselectRow(path, true);
                Source.RowDeselected(this, path);
                return;
            }
            if (!AllowsMultipleSelection)
            {
                foreach (var previous in selected.Where(item => !item.Equals(path)).ToList())
                {
                    DeselectRow(previous, true);
                    Source.RowDeselected(this, previous);
                }
            }
            if (!selected.Contains(path))
            {
                Select(path);
            }
            Source.RowSelected(this, path);
        }

        internal void Scroll(int rows)
        {
            FirstShownRow = Math.Max(0, Math.Min(FirstShownRow + rows, Math.Max(0, RowCount - 1)));
            ContentOffset = new CGPoint(0, FirstShownRow * (double)RowHeight);
            Source?.Scrolled(this);
            RaiseScrolled();
        }
    }

    public class UITableViewSource : NSObject
    {
        public UITableViewSource()
        {
        }

        public UITableViewSource(IntPtr handle) : base(handle)
        {
        }

        public virtual nint NumberOfSections(UITableView tableView) => 1;
        public virtual nint RowsInSection(UITableView tableview, nint section) => 0;
        public virtual UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath) => null;

        public virtual void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
        }

        public virtual void RowDeselected(UITableView tableView, NSIndexPath indexPath)
        {
        }

        public virtual void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
        }

        public virtual bool ShouldHighlightRow(UITableView tableView, NSIndexPath rowIndexPath) => true;

        public virtual void Scrolled(UIScrollView scrollView)
        {
        }
    }

    public class UITableViewCell : UIView
    {
        UIView contentView;
        UILabel textLabel;
        UILabel detailTextLabel;
        UIImageView imageView;

        public UITableViewCell()
        {
        }

        public UITableViewCell(IntPtr handle) : base(handle)
        {
        }

        public UITableViewCell(CGRect frame) : base(frame)
        {
        }

        public UITableViewCell(UITableViewCellStyle style, string reuseIdentifier)
        {
            Style = style;
            ReuseIdentifier = reuseIdentifier;
        }

        public UITableViewCell(UITableViewCellStyle style, NSString reuseIdentifier) : this(style, (string)reuseIdentifier)
        {
        }

        public UITableViewCellStyle Style { get; }
        public virtual string ReuseIdentifier { get; internal set; }

        public virtual UIView ContentView
        {
            get
            {
                if (contentView == null)
                {
                    contentView = new UIView(Bounds);
                    AddSubview(contentView);
                }
                return contentView;
            }
        }
        public virtual UIImageView ImageView => imageView ?? (imageView = AddToContent(new UIImageView()));

        T AddToContent<T>(T view) where T : UIView
        {
            ContentView.AddSubview(view);
            return view;
        }

        public virtual UITableViewCellAccessory Accessory { get; set; }
        public virtual UIEdgeInsets SeparatorInset { get; set; } = UIEdgeInsets.Zero;
        public virtual bool Selected { get; set; }

        public virtual void SetSelected(bool selected, bool animated)
        {
            Selected = selected;
        }
    }
}
