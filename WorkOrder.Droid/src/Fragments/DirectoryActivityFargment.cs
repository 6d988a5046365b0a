/*
 * Fragment that only passes creation and view creation on to the base Android.App.Fragment and
 * adds no behaviour of its own.
 */
using Android.App;
using Android.Views;
using Android.OS;
namespace WorkOrder.Droid.Fragments
{
    public class DirectoryActivityFargment : Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
    }
}
