/*
 * Holds a list of ClientListGroupImage entries together with a start and end time, which go into
 * the _stime and _etime fields inherited from BaseProperty. The parameterless constructor keeps
 * the empty list made by the field initializer.
 */
using System;
using System.Collections.Generic;
using ClientLib.objs;

namespace ClientLib.groupimg
{
    public class ClientGroupImageFile : BaseProperty
    {
        public ClientGroupImageFile()
        {
        }

        /// <summary>
        /// 带时间参数的
        /// </summary>
        /// <param name="list"></param>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        public ClientGroupImageFile(List<ClientListGroupImage> list, DateTime stime,DateTime etime)
        {
            this._etime = etime;
            this._stime = stime;
            // The caller's list is stored by reference, so later changes to it show through
            // ImgList.
            this._ImgList = list;
        }
        private List<ClientListGroupImage> _ImgList = new List<ClientListGroupImage>();
        public List<ClientListGroupImage> ImgList 
        { 
            get { return _ImgList; } 
            set { _ImgList = value; } 
        }
    }
}
