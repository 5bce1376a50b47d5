namespace MiveRel.Portable.Commons
{
    /// <summary>
    /// Get, Post data response request server
    /// </summary>
    public class DataResponse<T>
    {
        /// <summary>
        /// IsError is not tied to Message, Data or ErrorCode here; callers set each one.
        /// </summary>
        public bool IsError { get; set; }

        public string Message { get; set; }

        public T Data { get; set; }
        public string ErrorCode { get; set; }

        public string FullMessage { get; set; }
    }
}
