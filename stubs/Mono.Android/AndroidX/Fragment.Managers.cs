// Stands in for AndroidX.Fragment.App of Xamarin.Android: a fragment's own fragment
// manager, which holds the pages a fragment's pager shows, and the manager a pager adapter is given.
namespace AndroidX.Fragment.App
{
    public partial class Fragment
    {
        FragmentManager childFragmentManager;

        /// <summary>The manager of the fragments placed inside this fragment's views.</summary>
        public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager(Activity));
    }

    public abstract partial class FragmentStatePagerAdapter
    {
        /// <summary>The manager that attaches the page the pager shows.</summary>
        internal FragmentManager Manager { get; }
    }
}
