using System.Collections.Generic;
using System.Drawing;
using ClientLib.signlefile;

namespace ClientLib.text
{
    /// <summary>
    /// One scrolling text item of a single-item control: the texts it cycles through, how it
    /// scrolls (Option), the frame interval in milliseconds (Speed), whether its background is
    /// transparent ("是"), and its look.
    /// </summary>
    public class ClientSignleText : ClientSignleFiles
    {
        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        private List<string> _textList = new List<string>();
        public List<string> textList
        {
            get { return _textList; }
            set { _textList = value; }
        }
        private int _speed = 30;
        public int Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }
        private string _isTm;
        public string IsTm
        {
            get { return _isTm; }
            set { _isTm = value; }
        }
        private Color _textColor = Color.White;
        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; }
        }
        private Color _textBackColor = Color.Black;
        public Color TextBackColor
        {
            get { return _textBackColor; }
            set { _textBackColor = value; }
        }
        private Font _textFont = new Font(FontFamily.GenericSansSerif, 24);
        public Font TextFont
        {
            get { return _textFont; }
            set { _textFont = value; }
        }
    }
}
