namespace FENNORIX.Misc
{
    public static class Utilities
    {
        /// <summary>
        /// Google Maps style of the app's maps: grey land and roads, no points of interest
        /// </summary>
        public static string ReadMapsStyleJson() =>
            "[{\"stylers\":[{\"saturation\":-100}]}," +
            "{\"featureType\":\"poi\",\"stylers\":[{\"visibility\":\"off\"}]}," +
            "{\"featureType\":\"transit\",\"stylers\":[{\"visibility\":\"off\"}]}]";
    }
}
