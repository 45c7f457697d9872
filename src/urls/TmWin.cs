using System.Windows.Forms;

namespace ClientLib.urls
{
    /// <summary>
    /// The window a click on a stream opens; it is closed like any other window.
    /// </summary>
    public class TmWin : Form
    {
        public TmWin()
        {
            Text = "TmWin";
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
