using ClientLib.objs;

namespace ClientLib.urls
{
    /// <summary>
    /// One address of a URL control, with its time window, toolbar switch and volume.
    /// </summary>
    public class ClientSignleUrl : BaseProperty
    {
        private string _url;
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        private bool _isUseTools;
        public bool IsUseTools
        {
            get { return _isUseTools; }
            set { _isUseTools = value; }
        }
        private int _volumn;
        public int Volumn
        {
            get { return _volumn; }
            set { _volumn = value; }
        }
    }
}
