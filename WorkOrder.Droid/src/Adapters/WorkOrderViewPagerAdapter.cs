/*
 * Supplies a view pager with fragments and tab titles from two parallel lists that addFragment
 * fills together. The title at each index therefore belongs to the fragment at that index. Titles
 * are shown in lower case.
 */
using Android.OS;
using Android.Runtime;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using WorkOrder.Droid.Fragments;
using WorkOrder.Resources;

namespace WorkOrder.Droid.Adapters
{
    class WorkOrderViewPagerAdapter : FragmentStatePagerAdapter
    {
        List<Fragment> fragments = new List<Fragment>();
        List<string> fragmentList = new List<string>();
        public WorkOrderViewPagerAdapter(FragmentManager fm) : base(fm)
        {

        }

        public override int Count => fragments.Count;

        public override Fragment GetItem(int position)
        {
            return fragments[position];
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return base.GetItemPosition(@object);
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            // ToLower applies the current culture's casing rules to the stored title.
            return new Java.Lang.String(fragmentList[position].ToLower());
        }

        public void addFragment(Fragment fragment, string title)
        {
            fragments.Add(fragment);
            fragmentList.Add(title);
        }
    }
}
