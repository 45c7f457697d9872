using ClientLib.objs;

namespace ClientLib.signlefile
{
    /// <summary>
    /// One file of a single-file control, with its time window, display option and volume.
    /// </summary>
    public class ClientSignleFiles : BaseProperty
    {
        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        private string _option;
        public string Option
        {
            get { return _option; }
            set { _option = value; }
        }
        private int _volumn;
        public int Volumn
        {
            get { return _volumn; }
            set { _volumn = value; }
        }
    }
}
