/*
 * A Button subclass whose empty constructor adds nothing to Button.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class MyIconButton : Button
    {
        public MyIconButton()
        {
        
        }
    }
}
