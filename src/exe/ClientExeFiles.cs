/*
 * Holds the settings for one file to run: a file path, a start and an end time, a parameter
 * string, an executable path and two flags. Each is exposed through a plain get/set property with
 * no checks.
 */
using System;
using ClientLib.objs;

namespace ClientLib.exe
{
    public class ClientExeFiles : BaseProperty
    {
        private string _filePath;
        private string _param;

        public ClientExeFiles()
        {
        }

        /// <summary>
        /// _stime and _etime are not declared here, so they come from BaseProperty. The executable
        /// path and both flags keep their defaults (null and false) until set.
        /// </summary>
        public ClientExeFiles(string filePath, DateTime stime, DateTime etime,
                              string param)
        {
            _filePath = filePath;
            _stime    = stime;
            _etime    = etime;
            _param    = param;
        }
        private string _exepath;
        private bool _isTitle;
        private bool _isEnable;

        public bool IsTitle
        {
            set {
                _isTitle = value;
            }
            get {
                return _isTitle;
            }
        }
        public bool IsEnable
        {
            set {
                _isEnable = value;

            }
            get
            {
                return _isEnable;
            }
        }
        public string FilePath
        {
            set { _filePath = value; }
            get { return _filePath; }
        }
        public string ExePath
        {
            set { _exepath = value; }
            get { return _exepath; }
        }
        public string Param
        {
            set { _param = value; }
            get { return _param; }
        }
    }
}
