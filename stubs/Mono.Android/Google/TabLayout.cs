// Stands in for Google.Android.Material.Tabs of Xamarin.Android: the tab strip over a
// pager, one tab a page, titled by the pager adapter; tapping a tab shows its page. The device
// shows the tabs as the rows of a list, so `row <tab layout> <n>` taps a tab.
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.Tabs
{
    public class TabLayout : ListView
    {
        ViewPager viewPager;

        public TabLayout(Context context) : base(context)
        {
        }

        /// <summary>One tab for each page of the pager's adapter; the tab of the shown page is selected.</summary>
        public void SetupWithViewPager(ViewPager viewPager)
        {
            this.viewPager = viewPager;
            Adapter = new TabsAdapter(viewPager);
            viewPager.PageChanged += (sender, e) => InvalidateViews();
            ItemClick += (sender, e) => viewPager.CurrentItem = e.Position;
        }

        public int SelectedTabPosition => viewPager?.CurrentItem ?? -1;

        /// <summary>The tabs: a text a page, the shown page's tab selected.</summary>
        class TabsAdapter : BaseAdapter
        {
            readonly ViewPager viewPager;

            internal TabsAdapter(ViewPager viewPager)
            {
                this.viewPager = viewPager;
            }

            public override int Count => viewPager.Adapter.Count;

            public override Java.Lang.Object GetItem(int position) => position;

            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent) => new TextView(parent.Context)
            {
                Text = viewPager.Adapter.GetPageTitleFormatted(position)?.ToString(),
                Selected = position == viewPager.CurrentItem
            };
        }
    }
}
