using System;
using ClientLib.objs;
using System.Threading;

namespace ClientLib.wins
{
    /// <summary>
    /// Starts a control on its own background thread so loading does not block the caller, and
    /// tears it down again in Stop.
    /// </summary>
    public  class StartCtrlBase
    {
        Thread thread=null;
        public ClientBaseControl baseCtrl;
        private ClientPreviewWin win;
        private MyClientPanel cp;
        private object par;
        public StartCtrlBase(ClientBaseControl baseCtrl,ClientPreviewWin win, MyClientPanel cp, object obj)
        {
            this.baseCtrl = baseCtrl;
            this.win = win;
            this.cp = cp;
            this.par = obj;
            // The thread starts from inside the constructor, so StartPlay can already be running
            // before the caller gets the instance.
            thread = new Thread(new ThreadStart(StartPaly));
            thread.IsBackground = true;
            thread.Start();
        }
        public void StartPaly()
        {
            try
            {
                baseCtrl.StartPlay(win, cp, par);
            }
            catch (Exception ex)
            {
                ClientGlobalValues.ShowErrorMsg("启动控件" + baseCtrl + "失败:" + ex.ToString());
            }
        }
        public void Stop()
        {
            // Abort, stop, then dispose, so a start still running does not go on with a disposed
            // control; each step has its own try so a failure in one does not skip the rest.
            try
            {
                thread.Abort();
            }catch(Exception ex){
                ClientGlobalValues.ShowErrorMsg("关闭控件" + baseCtrl.Name + "线程失败:" + ex.Message);
            }
            try{
                baseCtrl.StopPlay("");
            }
            catch (Exception){}
            try
            {
                baseCtrl.Dispose();
            }
            catch (Exception){}
        }


    }
}
