using Xamarin.Forms;
namespace FENNORIX.Controls
{
    public partial class MenuCarouselElement : ContentView
    {
        public MenuCarouselElement()
        {
            // Builds the XAML tree; a tap sends this BindingContext to the hosting AnimationPage's
            // OpenElement.
            InitializeComponent();
        }
    }
}
