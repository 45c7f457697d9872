/*
 * Plain data holder for one entry of a ClientGroupMuti list. It keeps a file path, file type, play
 * time and option as text, and a volume as an integer, each behind a public get/set property, with
 * a parameterless constructor.
 */
using System.Xml.Serialization;

namespace ClientLib.muti
{
    public class ClientListGroupMuti
    {
        private string _fileType;
        private string _filePath;
        private string _option;
        private string _playTime;

        private int _volumn;
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        public string FileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }

        /// <summary>
        /// The play time is kept as text, and nothing in this class parses or checks it.
        /// </summary>
        public string PlayTime
        {
            get { return _playTime; }
            set { _playTime = value; }
        }
        public string Option
        {
            get { return _option; }
            set { _option = value; }
        }

        public int Volumn
        {
            get { return _volumn; }
            set { _volumn = value; }
        }

        public ClientListGroupMuti()
        {

        }


    }
}
