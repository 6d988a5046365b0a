// Stands in for AndroidX.ViewPager.Widget of Xamarin.Android: a pager that shows one page
// of its adapter at a time, the page's fragment attached into the pager by the adapter's manager
// at the next turn of the UI loop, as a phone's pager does at its layout.
using System;
using Android.Content;
using Android.Views;
using AndroidX.Fragment.App;

namespace AndroidX.ViewPager.Widget
{
    public class ViewPager : ViewGroup
    {
        FragmentStatePagerAdapter adapter;

        int currentItem;

        public ViewPager(Context context) : base(context)
        {
        }

        /// <summary>Raised when another page is shown.</summary>
        internal event EventHandler PageChanged;

        public FragmentStatePagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                currentItem = 0;
                ShowPage();
            }
        }

        public int CurrentItem
        {
            get => currentItem;
            set
            {
                if (adapter == null || value < 0 || value >= adapter.Count || value == currentItem)
                {
                    return;
                }
                currentItem = value;
                ShowPage();
                PageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void ShowPage()
        {
            if (adapter == null || adapter.Count == 0)
            {
                return;
            }
            Fragment.App.Fragment page = adapter.GetItem(currentItem);
            FragmentTransaction transaction = adapter.Manager.BeginTransaction();
            transaction.Replace(Id, page);
            transaction.Commit();
        }
    }
}
