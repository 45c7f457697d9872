using System;

namespace ClientLib.objs
{
    /// <summary>
    /// Time window of a playback item, kept on GetCurTime's clock: the time of day on 1970-01-01.
    /// </summary>
    public class BaseProperty
    {
        protected DateTime _stime;
        protected DateTime _etime;

        public DateTime StartTime
        {
            get { return _stime; }
            set { _stime = OnClock(value); }
        }
        public DateTime EndTime
        {
            get { return _etime; }
            set { _etime = OnClock(value); }
        }

        private static DateTime OnClock(DateTime value)
        {
            return new DateTime(1970, 1, 1).Add(value.TimeOfDay);
        }
    }
}
