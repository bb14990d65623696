/*
 * Code-behind for a Xamarin.Forms view whose layout lives in its XAML, compiled at build time.
 */
using XF.Material.Forms.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchInitialAndRegion : ContentView
    {
        public SearchInitialAndRegion()
        {
            // Builds the child elements declared in XAML, so named elements can't be used before
            // this call.
            InitializeComponent();
        }
    }
}
