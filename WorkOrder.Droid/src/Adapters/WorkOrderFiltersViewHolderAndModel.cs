/*
 * Plain types for the work order filter list. One is a view holder caching a filter row's name
 * label and radio button. The other is a model grouping filter entries under a named heading that
 * can be checked and expanded.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using System;
using System.Collections.Generic;
using WorkOrder.Common;
using WorkOrder.Models;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderFiltersExpandableListAdapterViewHolder : Java.Lang.Object
    {
        public TextView FilterTypeName { get; set; }
        public AppCompatRadioButton FilterTypeCheckBox { get; set; }
    }

    class FilterViewSubModel
    {
        public int Id { get; set; }
        public bool IsChecked { get; set; } = false;
        public bool IsExpanded { get; set; } = false;
        public string Name { get; set; }
        public List<WorkOrderFilterListModel> workOrderFilterListModels { get; set; }
    }
}
