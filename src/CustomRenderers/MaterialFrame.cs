using Xamarin.Forms;

namespace FENNORIX.CustomRenderers
{
    /// <summary>
    /// Card frame; the platform renderer gives it its material shadow, here it lays out as a Frame.
    /// </summary>
    public class MaterialFrame : Frame
    {
    }
}
