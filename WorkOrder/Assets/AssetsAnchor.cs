namespace Assets
{
    /// <summary>
    /// Anchor type of the resource assembly: EmbededUtil and AppWebView find the embedded
    /// i18n files and wwwroot through it.
    /// </summary>
    public class AssetsAnchor
    {
    }
}
