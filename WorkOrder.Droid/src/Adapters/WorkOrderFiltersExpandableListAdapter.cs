/*
 * Backs an Android expandable list of work-order filters made of seven groups held in _filterList:
 * status, priority, category, facility, unit, assignee and created by, addressed by fixed index 0
 * to 6 throughout. UpdateData must run first, because it builds the groups and stores the activity
 * used for inflating rows, the busy flag and the WorkOrderManager calls. UpdateValuesInView then
 * ticks rows that match previously applied filters, and ChildSelected toggles rows on tap.
 * Changing the checked facilities reloads the unit, assignee and created-by groups from the
 * server. GetSelectedFilterIds reads the ticks back as typed id lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Content.Resources;
using WorkOrder.Constants;
using WorkOrder.Droid.Activities;
using WorkOrder.Models;
using WorkOrder.Models.ServerResponses;
using WorkOrder.Services;
using static WorkOrder.Constants.AppConstants;

namespace WorkOrder.Droid.Adapters
{
    /// <summary>
    /// Group order matters: every method indexes _filterList by position, so reordering the groups
    /// in UpdateData changes what GetSelectedFilterIds, UpdateValuesInView and the facility reload
    /// read and replace.
    /// </summary>
    class WorkOrderFiltersExpandableListAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Stays null until UpdateData runs; both row-view methods and the facility reload
        /// dereference it.
        /// </summary>
        WorkOrderActivity workOrderActivity;
        /// <summary>
        /// GroupCount reports 0 while this is null; every other member indexes into it and assumes
        /// UpdateData has already run.
        /// </summary>
        List<FilterViewSubModel> _filterList;
        /// <summary>
        /// Raw assignee list kept beside the converted rows so ResetFacilityDependentFields can
        /// rebuild group 5 when no facility is checked.
        /// </summary>
        List<AddWorkOrderAssigneesList> filterAssigneesList;
        /// <summary>
        /// Raw creator list, kept for the same rebuild of group 6.
        /// </summary>
        List<CreatedByUserModel> filterCreatedByUsersList;
        /// <summary>
        /// Converted row lists, created on the first UpdateData and cleared and refilled on later
        /// calls instead of being replaced.
        /// </summary>
        List<WorkOrderFilterListModel> workOrderFilterCategoriesLists;
        List<WorkOrderFilterListModel> workOrderFilterFacilitiesLists;
        List<WorkOrderFilterListModel> workOrderFilterUnitsLists;
        List<WorkOrderFilterListModel> workOrderFilterAssigneesLists;
        List<WorkOrderFilterListModel> workOrderFilterCreatedByUsersList;

        public WorkOrderFiltersExpandableListAdapter()
        {
        }

        /// <summary>
        /// On later calls the raw lists are emptied and refilled with AddRange, so the stored
        /// instances keep their identity. On the first call the caller's list references are stored
        /// directly.
        /// </summary>
        internal void UpdateData(List<AddWorkOrderCategoriesList> filterCategoryList, List<AddWorkOrderFacilitiesList> filterFacilityList,
            List<AddWorkOrderAssigneesList> filterAssigneesList, List<CreatedByUserModel> filterCreatedByUsersList, WorkOrderActivity workOrderActivity)
        {
            this.workOrderActivity = workOrderActivity;

            if (this.filterAssigneesList != null)
            {
                this.filterAssigneesList.Clear();
                this.filterAssigneesList.AddRange(filterAssigneesList);
            }
            else
            {
                this.filterAssigneesList = filterAssigneesList;
            }

            if (this.filterCreatedByUsersList != null)
            {
                this.filterCreatedByUsersList.Clear();
                this.filterCreatedByUsersList.AddRange(filterCreatedByUsersList);
            }
            else
            {
                this.filterCreatedByUsersList = filterCreatedByUsersList;
            }

            if (workOrderFilterCategoriesLists != null)
            {
                workOrderFilterCategoriesLists.Clear();
            }
            else
            {
                workOrderFilterCategoriesLists = new List<WorkOrderFilterListModel>();
            }

            // Categories carry over the incoming IsChecked and IsUnrentable values. The facility,
            // assignee and creator rows built below always start unchecked.
            foreach (var item in filterCategoryList)
            {
                workOrderFilterCategoriesLists.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id.ToString(),
                    IsChecked = item.IsChecked,
                    Name = item.Name,
                    IsUnrentable = item.IsUnrentable
                });
            }

            if (workOrderFilterFacilitiesLists != null)
            {
                workOrderFilterFacilitiesLists.Clear();
            }
            else
            {
                workOrderFilterFacilitiesLists = new List<WorkOrderFilterListModel>();
            }

            foreach (var item in filterFacilityList)
            {
                workOrderFilterFacilitiesLists.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id.ToString(),
                    IsChecked = false,
                    Name = item.Name
                });
            }

            // Units are left empty here; rows for them appear only after a facility is checked and
            // GetFilterUnitAssigneeAndCreatorAsync fetches them.
            if (workOrderFilterUnitsLists != null)
            {
                workOrderFilterUnitsLists.Clear();
            }
            else
            {
                workOrderFilterUnitsLists = new List<WorkOrderFilterListModel>();
            }

            if (workOrderFilterAssigneesLists != null)
            {
                workOrderFilterAssigneesLists.Clear();
            }
            else
            {
                workOrderFilterAssigneesLists = new List<WorkOrderFilterListModel>();
            }
            // The display name joins first and last name with a space character, e.g. "Ann" + ' '
            // + "Lee" gives "Ann Lee". Assignee ids stay strings, unlike the numeric ids converted
            // with ToString above.
            foreach (var item in filterAssigneesList)
            {
                workOrderFilterAssigneesLists.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id,
                    IsChecked = false,
                    Name = item.FirstName + ' ' + item.LastName
                });
            }

            if (workOrderFilterCreatedByUsersList != null)
            {
                workOrderFilterCreatedByUsersList.Clear();
            }
            else
            {
                workOrderFilterCreatedByUsersList = new List<WorkOrderFilterListModel>();
            }
            foreach (var item in filterCreatedByUsersList)
            {
                workOrderFilterCreatedByUsersList.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id,
                    IsChecked = false,
                    Name = item.FirstName + ' ' + item.LastName
                });
            }

            // The group list is rebuilt as a new instance on every call, so earlier IsExpanded
            // flags and status or priority ticks are dropped. Groups 2 to 6 reference the field
            // lists filled above.
            _filterList = new List<FilterViewSubModel>()
            {
                new FilterViewSubModel()
                {
                    // Status and priority row Ids are numeric strings. GetSelectedFilterIds parses
                    // them and casts them to WorkOrderStatus or WorkOrderPriority, and
                    // UpdateValuesInView compares them with the enum's int value, so these Ids
                    // must stay in step with those enums.
                    Id = 0,
                    IsChecked = false,
                    Name = "Status",
                    workOrderFilterListModels = new List<WorkOrderFilterListModel>()
                    {
                        new WorkOrderFilterListModel() { Id = "1", IsChecked = false, Name = "Not Started" },
                        new WorkOrderFilterListModel() { Id = "2", IsChecked = false, Name = "In Progress" },
                        new WorkOrderFilterListModel() { Id = "3", IsChecked = false, Name = "On Hold" },
                        new WorkOrderFilterListModel() { Id = "4", IsChecked = false, Name = "Closed" },
                    }
                },
                new FilterViewSubModel()
                {
                    Id = 1,
                    IsChecked = false,
                    Name = "Priority",
                    workOrderFilterListModels = new List<WorkOrderFilterListModel>()
                    {
                        new WorkOrderFilterListModel() { Id = "1", IsChecked = false, Name = "Low" },
                        new WorkOrderFilterListModel() { Id = "2", IsChecked = false, Name = "Medium" },
                        new WorkOrderFilterListModel() { Id = "3", IsChecked = false, Name = "High" },
                    }
                },
                new FilterViewSubModel()
                {
                    Id = 2,
                    IsChecked = false,
                    Name = "Category",
                    workOrderFilterListModels = workOrderFilterCategoriesLists
                },
                new FilterViewSubModel()
                {
                    Id = 3,
                    IsChecked = false,
                    Name = "Facility",
                    workOrderFilterListModels = workOrderFilterFacilitiesLists
                },
                new FilterViewSubModel()
                {
                    Id = 4,
                    IsChecked = false,
                    Name = "Unit",
                    workOrderFilterListModels = workOrderFilterUnitsLists
                },
                new FilterViewSubModel()
                {
                    Id = 5,
                    IsChecked = false,
                    Name = "Assignee",
                    workOrderFilterListModels = workOrderFilterAssigneesLists
                },
                new FilterViewSubModel()
                {
                    Id = 6,
                    IsChecked = false,
                    Name = "Created By",
                    workOrderFilterListModels = workOrderFilterCreatedByUsersList
                }
            };
        }

        /// <summary>
        /// Only sets IsChecked to true and never clears it, so it relies on the freshly unchecked
        /// lists produced by UpdateData. Each group matches a row when its parsed Id equals a
        /// filter value; for example, a status filter whose int value is 3 ticks the "On Hold" row
        /// with Id "3".
        /// </summary>
        internal async void UpdateValuesInView(List<WorkOrderStatus> workOrderListStatusFilter, List<WorkOrderPriority> workOrderListPriorityFilter,
            List<int?> workOrderCategoryIdFilter, List<int?> workOrderFacilityIdFilter, List<string> workOrderAssigneeIdFilter, List<int?> workOrderUnitIdFilter,
            List<string> workOrderCreatedByIdFilter)
        {
            _filterList[0].workOrderFilterListModels.Where(x => workOrderListStatusFilter.Any(y => int.Parse(x.Id) == (int)y)).ToList().ForEach(x =>
            {
                x.IsChecked = true;
            });
            _filterList[1].workOrderFilterListModels.Where(x => workOrderListPriorityFilter.Any(y => int.Parse(x.Id) == (int)y)).ToList().ForEach(x =>
            {
                x.IsChecked = true;
            });
            // Comparing int with int? uses lifted equality, so null entries in the id filters
            // match no row.
            _filterList[2].workOrderFilterListModels.Where(x => workOrderCategoryIdFilter.Any(y => int.Parse(x.Id) == y)).ToList().ForEach(x =>
            {
                x.IsChecked = true;
            });
            _filterList[3].workOrderFilterListModels.Where(x => workOrderFacilityIdFilter.Any(y => int.Parse(x.Id) == y)).ToList().ForEach(x =>
            {
                x.IsChecked = true;
            });
            // The unit, assignee and creator rows depend on the facilities, so they are fetched
            // and awaited before units are ticked. The fetch replaces groups 4 to 6 with new
            // unchecked lists, which is why all three are ticked only after it completes.
            if (workOrderFacilityIdFilter != null && workOrderFacilityIdFilter.Count > 0)
            {
                await GetFilterUnitAssigneeAndCreatorAsync(workOrderFacilityIdFilter.Select(x => x.ToString()).ToList());
                _filterList[4].workOrderFilterListModels.Where(x => workOrderUnitIdFilter.Any(y => int.Parse(x.Id) == y)).ToList().ForEach(x =>
                {
                    x.IsChecked = true;
                });
            }
            else
            {
                // With no facility filter the unit group is emptied, matching what the facility
                // reload produces for zero checked facilities.
                _filterList[4].workOrderFilterListModels = new List<WorkOrderFilterListModel>();
            }
            // Assignee and creator ids are strings and are matched by string equality, without
            // parsing.
            _filterList[5].workOrderFilterListModels.Where(x => workOrderAssigneeIdFilter.Any(y => x.Id == y)).ToList().ForEach(x =>
            {
                x.IsChecked = true;
            });
            _filterList[6].workOrderFilterListModels.Where(x => workOrderCreatedByIdFilter.Any(y => x.Id == y)).ToList().ForEach(x =>
            {
                x.IsChecked = true;
            });
        }

        /// <summary>
        /// Every group yields a list, empty rather than null when nothing is ticked. For example,
        /// checked priority rows "1" and "3" give PriorityFilters holding (WorkOrderPriority)1 and
        /// (WorkOrderPriority)3.
        /// </summary>
        internal WorkOrderAppliedFilterResultModel GetSelectedFilterIds()
        {
            WorkOrderAppliedFilterResultModel workOrderAppliedFilterResultModel = new WorkOrderAppliedFilterResultModel();
            workOrderAppliedFilterResultModel.StatusFilters = _filterList[0].workOrderFilterListModels.Where(x => x.IsChecked).Select(y => (WorkOrderStatus)int.Parse(y.Id)).ToList();
            workOrderAppliedFilterResultModel.PriorityFilters = _filterList[1].workOrderFilterListModels.Where(x => x.IsChecked).Select(y => (WorkOrderPriority)int.Parse(y.Id)).ToList();
            workOrderAppliedFilterResultModel.CategoryIdFilters = _filterList[2].workOrderFilterListModels.Where(x => x.IsChecked).Select(y => (int?)int.Parse(y.Id)).ToList();
            workOrderAppliedFilterResultModel.FacilityIdFilters = _filterList[3].workOrderFilterListModels.Where(x => x.IsChecked).Select(y => (int?)int.Parse(y.Id)).ToList();
            workOrderAppliedFilterResultModel.UnitIdFilters = _filterList[4].workOrderFilterListModels.Where(x => x.IsChecked).Select(y => (int?)int.Parse(y.Id)).ToList();
            workOrderAppliedFilterResultModel.AssigneeIdFilters = _filterList[5].workOrderFilterListModels.Where(x => x.IsChecked).Select(y => y.Id).ToList();
            workOrderAppliedFilterResultModel.CreatedByIdFilters = _filterList[6].workOrderFilterListModels.Where(x => x.IsChecked).Select(y => y.Id).ToList();
            return workOrderAppliedFilterResultModel;
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            return null;
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// Read from the group's current list, which changes for groups 4 to 6 whenever the
        /// facility reload or reset swaps them.
        /// </summary>
        public override int GetChildrenCount(int groupPosition)
        {
            return _filterList[groupPosition].workOrderFilterListModels.Count;
        }

        /// <summary>
        /// Recycles convertView when the list supplies one and otherwise inflates a new row.
        /// </summary>
        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var child = _filterList[groupPosition].workOrderFilterListModels[childPosition];
            if (convertView == null)
            {
                LayoutInflater inflater = (LayoutInflater)workOrderActivity.GetSystemService(Android.Content.Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.custom_list_view_sub_structure, null);
            }

            TextView txtListChild = (TextView)convertView.FindViewById(Resource.Id.lblListItem);
            txtListChild.Text = child.Name;

            AndroidX.AppCompat.Widget.AppCompatRadioButton appCompatRadioButton = convertView.FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.workorderfilter_radio_button);
            // The unrentable label shows only when IsUnrentable is set, which UpdateData copies
            // only for category rows.
            convertView.FindViewById<TextView>(Resource.Id.unrentableTextView).Visibility = child.IsUnrentable ? ViewStates.Visible : ViewStates.Gone;
            // Both states are set in each branch because a recycled view may still show the
            // previous row's check state.
            if (child.IsChecked)
            {
                appCompatRadioButton.Checked = true;
                appCompatRadioButton.Selected = true;
            }
            else
            {
                appCompatRadioButton.Checked = false;
                appCompatRadioButton.Selected = false;
            }
            return convertView;
        }

        /// <summary>
        /// Toggles the model row and updates the tapped view's radio button directly, so the change
        /// shows before any rebind.
        /// </summary>
        internal void ChildSelected(View clickedView, int groupPosition, int childPosition)
        {
            var child = _filterList[groupPosition].workOrderFilterListModels[childPosition];
            child.IsChecked = !child.IsChecked;
            AndroidX.AppCompat.Widget.AppCompatRadioButton appCompatRadioButton = clickedView.FindViewById<AndroidX.AppCompat.Widget.AppCompatRadioButton>(Resource.Id.workorderfilter_radio_button);
            if (child.IsChecked)
            {
                appCompatRadioButton.Checked = true;
                appCompatRadioButton.Selected = true;
            }
            else
            {
                appCompatRadioButton.Checked = false;
                appCompatRadioButton.Selected = false;
            }

            // Group 3 is the facility group. Its checked ids drive the reload of groups 4 to 6,
            // and that method calls NotifyDataSetChanged itself when it finishes. The returned
            // task is not awaited, so this method returns before the reload completes.
            if (groupPosition == 3)
            {
                List<string> facilityIds = _filterList[groupPosition].workOrderFilterListModels.Where(x => x.IsChecked).Select(x => x.Id).ToList();
                GetFilterUnitAssigneeAndCreatorAsync(facilityIds);
            }
            else
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Zero facility ids restores the full assignee and creator lists and empties the units.
        /// Otherwise the activity is marked busy while the server calls run, and groups 4 to 6 are
        /// replaced with fresh, unchecked rows.
        /// </summary>
        public async Task GetFilterUnitAssigneeAndCreatorAsync(List<string> facilityIds)
        {
            if (facilityIds.Count == 0)
            {
                ResetFacilityDependentFields();
                return;
            }
            workOrderActivity.IsBusy = true;
            IRestResult<List<AddWorkOrderUnitsList>> filterUnitResponse = null;
            // Units are requested only when exactly one facility is checked; with two or more,
            // filterUnitResponse stays null and the unit group ends up empty.
            if (facilityIds.Count == 1)
            {
                 filterUnitResponse = await workOrderActivity.WorkOrderManager.GetWorkOrderUnitsForFilter(facilityIds, null);
            }
            IRestResult<List<AddWorkOrderAssigneesList>> filterAssigneesResponse = await workOrderActivity.WorkOrderManager.GetWorkOrderAssigneesForFilter(facilityIds, null);
            workOrderActivity.IsBusy = false;
            List<WorkOrderFilterListModel> filterUnitList = new List<WorkOrderFilterListModel>();
            List<WorkOrderFilterListModel> filterAssigneesList = new List<WorkOrderFilterListModel>();
            List<WorkOrderFilterListModel> filterCreatedByUsersList = new List<WorkOrderFilterListModel>();
            if (filterUnitResponse != null)
            {
                foreach (var item in filterUnitResponse.Data)
                {
                    filterUnitList.Add(new WorkOrderFilterListModel
                    {
                        Id = item.Id.ToString(),
                        IsChecked = false,
                        Name = item.Name
                    });
                }
            }
            // One assignee response fills both the assignee and the created-by groups. Separate
            // model objects are created for each group, so ticking a person in one group does not
            // tick them in the other.
            foreach (var item in filterAssigneesResponse.Data)
            {
                filterAssigneesList.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id,
                    IsChecked = false,
                    Name = item.FirstName + ' ' + item.LastName
                });
                filterCreatedByUsersList.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id,
                    IsChecked = false,
                    Name = item.FirstName + ' ' + item.LastName
                });
            }

            // Assigning new lists drops any earlier ticks in these groups. After this, _filterList
            // no longer refers to the lists held in the workOrderFilter*Lists fields.
            _filterList[4].workOrderFilterListModels = filterUnitList;
            _filterList[5].workOrderFilterListModels = filterAssigneesList;
            _filterList[6].workOrderFilterListModels = filterCreatedByUsersList;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Rebuilds groups 5 and 6 from the raw lists stored by UpdateData, all unchecked, and
        /// empties the unit group, since units only exist for a chosen facility.
        /// </summary>
        private void ResetFacilityDependentFields()
        {
            List<WorkOrderFilterListModel> filterAssigneesList = new List<WorkOrderFilterListModel>();
            List<WorkOrderFilterListModel> filterCreatedByUsersList = new List<WorkOrderFilterListModel>();
            foreach (var item in this.filterAssigneesList)
            {
                filterAssigneesList.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id,
                    IsChecked = false,
                    Name = item.FirstName + ' ' + item.LastName
                });
            }
            foreach (var item in this.filterCreatedByUsersList)
            {
                filterCreatedByUsersList.Add(new WorkOrderFilterListModel
                {
                    Id = item.Id,
                    IsChecked = false,
                    Name = item.FirstName + ' ' + item.LastName
                });
            }
            _filterList[4].workOrderFilterListModels = new List<WorkOrderFilterListModel>();
            _filterList[5].workOrderFilterListModels = filterAssigneesList;
            _filterList[6].workOrderFilterListModels = filterCreatedByUsersList;
            NotifyDataSetChanged();
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // The group's position is returned as its group object.
            return groupPosition;
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// The arrow image follows the IsExpanded flag kept by UpdateExpandedGroupPosition, not the
        /// isExpanded argument. A group whose flag is false shows group_arrow_up, and one whose
        /// flag is true shows group_arrow_down.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            FilterViewSubModel filter = _filterList[groupPosition];
            if (convertView == null)
            {
                LayoutInflater inflater = (LayoutInflater)workOrderActivity.GetSystemService(Android.Content.Context.LayoutInflaterService);
                convertView = inflater.Inflate(Resource.Layout.custom_list_view_structure, null);
            }

            TextView txtListChild = convertView.FindViewById<TextView>(Resource.Id.lblListHeader);
            txtListChild.Text = filter.Name;
            ImageView arrowImageView = convertView.FindViewById<ImageView>(Resource.Id.imageHeaderArrow);
            if (!filter.IsExpanded) arrowImageView.SetImageDrawable(ResourcesCompat.GetDrawable(workOrderActivity.Resources, Resource.Drawable.group_arrow_up, null));
            else arrowImageView.SetImageDrawable(ResourcesCompat.GetDrawable(workOrderActivity.Resources, Resource.Drawable.group_arrow_down, null));
            return convertView;
        }

        /// <summary>
        /// Keeps at most one group flagged as expanded. The old flag is read before the loop clears
        /// every group. For example, with group 2 open, tapping group 2 leaves all flags false,
        /// while tapping group 4 closes group 2 and opens group 4. Only the model flags change
        /// here.
        /// </summary>
        internal void UpdateExpandedGroupPosition(int groupPosition)
        {
            var isExpanded = _filterList[groupPosition].IsExpanded;
            _filterList.ForEach(x =>
            {
                x.IsExpanded = false;
            });
            _filterList[groupPosition].IsExpanded = !isExpanded;
         }

        /// <summary>
        /// Every child row is selectable, so taps reach the code that forwards them to
        /// ChildSelected.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }

        public override int GroupCount
        {
            get
            {
                // Guards the window before UpdateData has built the groups, when the list shows no
                // groups.
                if (_filterList != null) return _filterList.Count;
                else return 0;
            }
        }

        public override bool HasStableIds
        {
            get
            {
                // Ids are reported as unstable; GetChildId returns the group position for every
                // child of a group.
                return false;
            }
        }

    }
}
