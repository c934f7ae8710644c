namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Fetches the user's save from the server; fails with ErrorDownloadingGameData when none was stored.
    /// </summary>
    public class CallSaveDownload : CallBase
    {
        public string data;
        public int data_saved_time;

        protected override string Name
        {
            get { return "save_download"; }
        }
    }
}
