namespace zaltanix.coreserver.calls
{
    /// <summary>
    /// Stores the save (opaque JSON text) on the server; answers the server time it was stored at.
    /// </summary>
    public class CallSaveUpload : CallBase
    {
        public string data;
        public int data_saved_time;

        protected override string Name
        {
            get { return "save_upload"; }
        }
    }
}
