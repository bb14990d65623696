using Xamarin.Forms;

namespace FENNORIX.CustomRenderers
{
    /// <summary>
    /// List cell holding one View; the platform renderer drops the selection highlight.
    /// </summary>
    public class SimpleViewCell : ViewCell
    {
    }
}
