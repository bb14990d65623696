namespace RENDATOR
{
    /// <summary>
    /// One segment in the detail view's list (Form2), made from a row of the TMC file.
    /// </summary>
    public class seg
    {
        public double id;
        public double length;
        public double clength;
        public string desc;
        public string name;
        public bool selected;

        /// <summary>
        /// The list item's text: the description and the length in miles.
        /// </summary>
        public override string ToString()
        {
            return desc + " (" + length + " mi)";
        }
    }
}
