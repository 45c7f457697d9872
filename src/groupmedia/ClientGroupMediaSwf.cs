/*
 * Holds a list of ClientListGroupMediaSwf entries with a start and end time, kept in fields
 * inherited from BaseProperty, plus a string IsSj property. The time-taking constructor puts the
 * given list in place of the empty default, and the parameterless one leaves IsSj null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ClientLib.objs;

namespace ClientLib.groupmedia
{
    public class ClientGroupMediaSwf : BaseProperty
    {
        /// <summary>
        /// 无参构造
        /// </summary>
        public ClientGroupMediaSwf() { }

        private string _issj;
        public string IsSj 
        { 
            get { return _issj; }
            set { _issj = value; }
        }

        /// <summary>
        /// 带时间参数的
        /// </summary>
        /// <param name="list"></param>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        public ClientGroupMediaSwf(List<ClientListGroupMediaSwf> list, DateTime stime, DateTime etime)
        {
            this._etime = etime;
            this._stime = stime;
            this._GList = list;
        }
        /// <summary>
        /// Starts as an empty list, so GList is not null until a caller assigns null through the
        /// setter.
        /// </summary>
        private List<ClientListGroupMediaSwf> _GList = new List<ClientListGroupMediaSwf>();
        public List<ClientListGroupMediaSwf> GList
        {
            get { return _GList; }
            set { _GList = value; }
        }
    }
}
