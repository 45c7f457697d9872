/*
 * Plain data holder for one image entry: a file path, a play time and an option, all kept as
 * strings with no checks on set.
 */
namespace ClientLib.groupimg
{
    public class ClientListGroupImage
    {
        private string _filePath;
        public string FilePath 
        {
            get { return _filePath; } 
            set {_filePath = value;}
        }
        private string _playTime;
        public string PlayTime 
        {
            get { return _playTime; }
            set { _playTime = value; }
        }
        private string _option;
        public string Option 
        {
            get { return _option; }
            set { _option = value; }
        }
    }
}
