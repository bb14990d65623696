using Xamarin.Forms;

namespace FENNORIX.Controls
{
    /// <summary>
    /// Entry for dark bars; the platform renderer draws its cursor white, otherwise a plain Entry.
    /// </summary>
    public class WhiteCursorEntry : Entry
    {
    }
}
