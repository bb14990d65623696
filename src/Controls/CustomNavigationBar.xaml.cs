using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Controls
{
    /// <summary>
    /// Top bar of the pages: menu, "TitlePath Title", optional search and the user button, all
    /// bound to the page's view model (ViewModelBase, OpenSearchCommand on the searchable pages).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationBar : ContentView
    {
        public static readonly BindableProperty ShowSearchButtonProperty = BindableProperty.Create(nameof(ShowSearchButton), typeof(bool), typeof(CustomNavigationBar), false);

        public bool ShowSearchButton
        {
            get { return (bool)GetValue(ShowSearchButtonProperty); }
            set { SetValue(ShowSearchButtonProperty, value); }
        }

        public CustomNavigationBar()
        {
            InitializeComponent();
        }
    }
}
