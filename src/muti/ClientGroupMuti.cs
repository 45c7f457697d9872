/*
 * Holds a list of ClientListGroupMuti entries together with a start and end time, which are stored
 * in the _stime and _etime fields of BaseProperty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ClientLib.objs;

namespace ClientLib.muti
{
    public class ClientGroupMuti : BaseProperty
    {
        List<ClientListGroupMuti> _GList=new List<ClientListGroupMuti>();
        public ClientGroupMuti()
        {
        }
        /// <summary>
        /// Keeps the caller's list itself without copying it, so later changes the caller makes to
        /// that list show through GList.
        /// </summary>
        public ClientGroupMuti( List<ClientListGroupMuti> list,DateTime stime,DateTime etime)
        {
            _etime = etime;
            _stime = stime;
            _GList = list;
        }
        public List<ClientListGroupMuti> GList
        {
            get { return _GList; }
            set { _GList = value; }
        }

        
    }
}
