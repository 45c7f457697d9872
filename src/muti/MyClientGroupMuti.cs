/*
 * Play stores the item's GList and sets det_index to -1, so the first PlayNext shows entry 0.
 * PlayNext is then driven from two places: the one-shot det_timer after an image's PlayTime, and
 * the PlayStoped callback the media player raises when a video ends. Both can arrive off the UI
 * thread, so PlayNext marshals first. Pause clears gList, so a late timer tick or callback finds
 * no list and returns.
 */
using System.Collections.Generic;
using ClientLib.objs;

namespace ClientLib.muti
{
    /// <summary>
    /// Mixed group: plays the GList of the item due now in turn by FileType, video ("视频") in
    /// MyMediaPlayer until its PlayStoped, anything else as an image in MyImagePlayer for its
    /// PlayTime; after the last entry the list starts over.
    /// </summary>
    public class MyClientGroupMuti : GroupMutiControl
    {
        private MyImagePlayer imgPlayer;
        private MyMediaPlayer mediaPlayer;
        //图片播放时长的定时器
        private System.Timers.Timer det_timer;
        private List<ClientListGroupMuti> gList;
        private int det_index;

        public MyClientGroupMuti()
        {
            imgPlayer = new MyImagePlayer(Width, Height);
            // The PlayStoped delegate lets the media player advance the group when a video ends.
            mediaPlayer = new MyMediaPlayer(Width, Height, new PlayStoped(PlayNext));
            this.Controls.Add(imgPlayer);
            this.Controls.Add(mediaPlayer);
            det_timer = new System.Timers.Timer();
            // The timer is one-shot, so each image entry arms it with its own PlayTime.
            det_timer.AutoReset = false;
            det_timer.Elapsed += (s, e) => PlayNext(null);
        }

        public override void Play(object obj)
        {
            gList = ((ClientGroupMuti)obj).GList;
            // Handed over before the first entry plays.
            mediaPlayer.isEmerg = isEmerg;
            det_index = -1;
            PlayNext(null);
        }

        private void PlayNext(object obj)
        {
            // The timer's Elapsed event runs on a thread-pool thread, and the child players must
            // be touched on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new InvokeAnyMethod(PlayNext), new object[] { obj });
                return;
            }
            // Stopped first, so an earlier image's timer cannot skip the entry that starts now.
            det_timer.Stop();
            if (gList == null || gList.Count == 0)
            {
                return;
            }
            // With 3 entries the index runs 0, 1, 2, 0, …
            det_index = (det_index + 1) % gList.Count;
            ClientListGroupMuti det = gList[det_index];
            if ("视频".Equals(det.FileType))
            {
                imgPlayer.PauseDet(null);
                mediaPlayer.PlayDet(det);
            }
            else
            {
                mediaPlayer.PauseDet(null);
                imgPlayer.PlayDet(det);
                double ms = ClientGlobalValues.GetTimesFromStr(det.PlayTime);
                // At 0 or less no timer is armed, and the image stays until the group is paused or
                // stopped.
                if (ms > 0)
                {
                    det_timer.Interval = ms;
                    det_timer.Start();
                }
            }
        }

        public override void Pause(object obj)
        {
            det_timer.Stop();
            // A null list makes any PlayNext that is still pending return early.
            gList = null;
            imgPlayer.PauseDet(obj);
            mediaPlayer.PauseDet(obj);
        }

        public override void StopPlay(object obj)
        {
            t_time.Stop();
            Pause(obj);
            imgPlayer.StopDet(obj);
            mediaPlayer.StopDet(obj);
        }

        public override void CloseVoilum(object s)
        {
            mediaPlayer.CloseVoilum(s);
        }

        public override void OpenVoilum(object s)
        {
            mediaPlayer.OpenVoilum(s);
        }
    }
}
