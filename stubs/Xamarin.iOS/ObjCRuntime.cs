// Stands in for Xamarin.iOS's ObjCRuntime: a selector is the name of a method.
namespace ObjCRuntime
{
    public class Selector
    {
        public Selector(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
