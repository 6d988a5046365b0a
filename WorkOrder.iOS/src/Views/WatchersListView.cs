using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Foundation;
using UIKit;
using WorkOrder.iOS.TableSource;
using WorkOrder.iOS.Utilities;
using WorkOrder.Models;
using WorkOrder.iOS.TableCell;

namespace WorkOrder.iOS.Views
{
    [Register("WatchersListView")]
    public class WatchersListView : UIView
    {
        #region Private Properties
        WorkOrderWatchersTableSource workOrderWatchersTableSource;
        List<AddWorkOrderAssigneesList> watchers = new List<AddWorkOrderAssigneesList>();
        List<string> selectedWatchers = new List<string>();
        UIActivityIndicatorView loader;
        #endregion

        #region Public Properties
        public event EventHandler CloseButtonTouchUpInside;

        public UIButton CloseButton => closeButton;

        public bool HasSearchWatchers { get; set; }

        public UITextField txtWatchersFilter { get; } = new UITextField();
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WatchersListView() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WatchersListView(IntPtr handle) : base(handle)
        {
        }
        #endregion

        #region Override Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            Layer.Bounds = new CoreGraphics.CGRect(0, 0, UIScreen.MainScreen.Bounds.Width - 40, UIScreen.MainScreen.Bounds.Height - 72);
        }
        #endregion

        #region Private Properties
        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UIButton closeButton
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [Outlet]
        [GeneratedCode("iOS Designer", "1.0")]
        UITableView watchersTableView
        {
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        #endregion

        #region Public Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateWatchersList(List<AddWorkOrderAssigneesList> watchersList, List<string> selectedWatchersList)
        {
            watchers = watchersList ?? new List<AddWorkOrderAssigneesList>();
            selectedWatchers = selectedWatchersList ?? new List<string>();
            selectedWatchersList = selectedWatchers;
            workOrderWatchersTableSource = watchersList != null ? new WorkOrderWatchersTableSource(watchersList, selectedWatchersList) : new WorkOrderWatchersTableSource(new List<AddWorkOrderAssigneesList>(), null);
            watchersTableView.RegisterNibForCellReuse(WatchersTableViewCell.Nib, WatchersTableViewCell.Key);
            watchersTableView.Source = workOrderWatchersTableSource;
            watchersTableView.ReloadData();
        }

        /// <summary>
        /// The view as its nib makes it, with its outlets.
        /// </summary>
        public static WatchersListView Create()
        {
            return NSBundle.MainBundle.LoadNib("WatchersListView", null, null).GetItem<WatchersListView>(0);
        }

        public void WorkOrderWatchersLists(List<AddWorkOrderAssigneesList> watchersList, List<string> selectedWatchersList)
        {
            UpdateWatchersList(watchersList, new List<string>(selectedWatchersList ?? new List<string>()));
        }

        /// <summary>
        /// The ids of the watchers ticked in the list.
        /// </summary>
        public List<string> SelectedWatchersList()
        {
            return selectedWatchers;
        }

        /// <summary>
        /// The names of the watchers with the ids given, as the field shows them.
        /// </summary>
        public string GetWatchersFirstName(List<string> watcherIds)
        {
            return string.Join(", ", watchers.FindAll(watcher => watcherIds.Contains(watcher.Id)).ConvertAll(watcher => (watcher.FirstName + " " + watcher.LastName).Trim()));
        }

        public void DisplayLoader(bool show)
        {
            if (loader == null)
            {
                loader = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.WhiteLarge);
                AddSubview(loader);
            }
            if (show)
            {
                loader.StartAnimating();
            }
            else
            {
                loader.StopAnimating();
            }
        }
        #endregion

        #region Private Helpers
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Action("CloseButton_TouchUpInside:")]
        [GeneratedCode("iOS Designer", "1.0")]
        void CloseButton_TouchUpInside(UIButton sender)
        {
            CloseButtonTouchUpInside?.Invoke(this, EventArgs.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseDesignerOutlets()
        {
            if (closeButton != null)
            {
                closeButton.Dispose();
                closeButton = null;
            }

            if (watchersTableView != null)
            {
                watchersTableView.Dispose();
                watchersTableView = null;
            }
        }
        #endregion
    }
}
