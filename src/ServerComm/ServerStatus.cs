namespace FENNORIX.ServerComm
{
    /// <summary>
    /// Outcome of a server call, as set by ServerResponse
    /// </summary>
    public enum ServerStatus
    {
        OK,
        Error,
        Unauthorized
    }
}
