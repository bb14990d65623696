/*
 * An Entry subclass whose empty constructor adds nothing to Entry.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class ReducedEntry : Entry
    {
        public ReducedEntry()
        {
        }
    }
}
