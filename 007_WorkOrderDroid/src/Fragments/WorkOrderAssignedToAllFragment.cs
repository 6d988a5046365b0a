using System;
using Android.Widget;
using WorkOrder.Droid.Activities;
using WorkOrder.Models;

namespace WorkOrder.Droid.Fragments
{
    /// <summary>
    /// The page of all the company'"s
    /// Its view comes with part work of the app; for now it holds what its callers name.
    /// </summary>
    public class WorkOrderAssignedToAllFragment : AndroidX.Fragment.App.Fragment
    {
    }
}
