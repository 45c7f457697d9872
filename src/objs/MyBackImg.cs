using System.Windows.Forms;

namespace ClientLib.objs
{
    /// <summary>
    /// Background image of a panel. The window starts it directly instead of adding it to the
    /// panel: it shows its file as the panel's background, and StopPlay takes it away.
    /// </summary>
    public class MyBackImg : ClientBaseControl
    {
        private Panel panel;

        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public override void StartPlay(object pw, object myp, object obj)
        {
            panel = (Panel)myp;
            panel.BackgroundImageLayout = ImageLayout.Stretch;
            panel.BackgroundImage = ClientGlobalValues.GetImageFromFile(ClientGlobalValues.GetRealPath(FilePath, isEmerg));
        }

        public override void StopPlay(object obj)
        {
            if (panel != null)
            {
                panel.BackgroundImage = null;
            }
        }
    }
}
