namespace FENNORIX.Misc
{
    /// <summary>
    /// Called once at start. The region of every position comes with it from the server
    /// (infostore fields), so there is nothing to load here.
    /// </summary>
    public static class RegionLocator
    {
        public static void Init()
        {
        }
    }
}
