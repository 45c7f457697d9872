namespace ClientLib.groupmedia
{
    /// <summary>
    /// One entry of a Flash or video playlist: the file, how many passes, how long a pass (empty or
    /// 0 for the natural end), the linked images to show while it plays, and the volume.
    /// </summary>
    public class ClientListGroupMediaSwf
    {
        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }
        private int _playCount = 1;
        public int PlayCount
        {
            get { return _playCount; }
            set { _playCount = value; }
        }
        private string _playTime;
        public string PlayTime
        {
            get { return _playTime; }
            set { _playTime = value; }
        }
        private string _imgFiles;
        public string ImgFiles
        {
            get { return _imgFiles; }
            set { _imgFiles = value; }
        }
        private int _volumn;
        public int Volumn
        {
            get { return _volumn; }
            set { _volumn = value; }
        }
    }
}
