using System.Drawing;

namespace FENNORIX.Properties
{
    /// <summary>
    /// The program's resources. Facilities is the window icon of Form1, Form2 and Form3; the
    /// embedded Facilities.ico is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Icon Facilities
        {
            get { return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("FENNORIX.Properties.Facilities.ico")); }
        }
    }
}
