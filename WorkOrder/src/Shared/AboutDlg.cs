namespace WorkOrder.Shared
{
    /// <summary>
    /// The About dialog under the name MainLayout uses: PortDlg shows the About card.
    /// </summary>
    public class AboutDlg : PortDlg
    {
        public void ShowAbout() => ShowPort();
    }
}
