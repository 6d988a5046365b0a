// Stands in for Java.IO and Java.Net of Xamarin.Android: a file path, and the URL type.
namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public File(File parent, string name)
        {
            Path = System.IO.Path.Combine(parent.Path, name);
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// Gives true even for an existing folder, unlike Java, which gives false.
        /// </summary>
        public bool Mkdirs()
        {
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }

        public override string ToString() => Path;
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        public URL(string spec) : base(spec)
        {
        }
    }
}
