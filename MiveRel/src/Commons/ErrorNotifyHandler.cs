namespace MiveRel.Commons
{
    /// <summary>
    /// Base of the helpers that report a data error through ProcessDataError instead of throwing.
    /// </summary>
    public class ErrorNotifyHandler
    {
        public delegate void ProcessDataErrorDelegate(object sender, string error);
        public event ProcessDataErrorDelegate ProcessDataError;

        protected void ErrorNotify(object sender, string message)
        {
            if (ProcessDataError != null)
            {
                ProcessDataError.Invoke(sender, message);
            }
        }
    }
}
