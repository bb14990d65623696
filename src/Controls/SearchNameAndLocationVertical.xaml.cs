/*
 * Declares a vertical search view whose state lives entirely in bindable properties: a search text
 * and a location text with their placeholders, two font family names, three commands and a
 * Placemark. Each CLR property only forwards to GetValue or SetValue on its BindableProperty, so
 * values set by bindings, styles or code all go through the same store. No property declares a
 * change callback, so the class reacts to nothing by itself, and behaviour comes from what is
 * bound to its commands and texts.
 */
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchNameAndLocationVertical : ContentView
    {
        /// <summary>
        /// Created with no default value or binding mode, so it starts null and uses the
        /// framework's default one-way mode; the same holds for every property here that omits
        /// those arguments.
        /// </summary>
        public static readonly BindableProperty NormalFontFamilyProperty = BindableProperty.Create("NormalFontFamily", typeof(string), typeof(SearchNameAndLocationVertical));
        public static readonly BindableProperty BoldFontFamilyProperty = BindableProperty.Create("BoldFontFamily", typeof(string), typeof(SearchNameAndLocationVertical));

        public string NormalFontFamily
        {
            get { return (string)GetValue(NormalFontFamilyProperty); }
            set { SetValue(NormalFontFamilyProperty, value); }
        }

        public string BoldFontFamily
        {
            get { return (string)GetValue(BoldFontFamilyProperty); }
            set { SetValue(BoldFontFamilyProperty, value); }
        }

        /// <summary>
        /// Two-way by default, so text changed in the view flows back to the bound source without
        /// the page asking for it; propertyChanged is null, so no callback runs when it changes.
        /// </summary>
        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create("SearchText", typeof(string), typeof(SearchNameAndLocationVertical), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);
        public static readonly BindableProperty SearchTextPlaceholderProperty = BindableProperty.Create("SearchTextPlaceholder", typeof(string), typeof(SearchNameAndLocationVertical));

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public string SearchTextPlaceholder
        {
            get { return (string)GetValue(SearchTextPlaceholderProperty); }
            set { SetValue(SearchTextPlaceholderProperty, value); }
        }

        /// <summary>
        /// Uses the same two-way default as SearchText, so the location text also round-trips to
        /// the bound source.
        /// </summary>
        public static readonly BindableProperty LocationTextProperty = BindableProperty.Create("LocationText", typeof(string), typeof(SearchNameAndLocationVertical), defaultBindingMode: BindingMode.TwoWay, propertyChanged: null);
        public static readonly BindableProperty LocationTextPlaceholderProperty = BindableProperty.Create("LocationTextPlaceholder", typeof(string), typeof(SearchNameAndLocationVertical));

        public string LocationText
        {
            get { return (string)GetValue(LocationTextProperty); }
            set { SetValue(LocationTextProperty, value); }
        }

        public string LocationTextPlaceholder
        {
            get { return (string)GetValue(LocationTextPlaceholderProperty); }
            set { SetValue(LocationTextPlaceholderProperty, value); }
        }

        /// <summary>
        /// Both commands are plain ICommand values with no default, so they stay null until
        /// something assigns or binds them.
        /// </summary>
        public static readonly BindableProperty SearchPositionCommandProperty = BindableProperty.Create("SearchPositionCommand", typeof(ICommand), typeof(SearchNameAndLocationVertical));
        public static readonly BindableProperty UserPositionCommandProperty = BindableProperty.Create("UserPositionCommand", typeof(ICommand), typeof(SearchNameAndLocationVertical));

        public ICommand SearchPositionCommand
        {
            get { return (ICommand)GetValue(SearchPositionCommandProperty); }
            set { SetValue(SearchPositionCommandProperty, value); }
        }

        public ICommand UserPositionCommand
        {
            get { return (ICommand)GetValue(UserPositionCommandProperty); }
            set { SetValue(UserPositionCommandProperty, value); }
        }

        /// <summary>
        /// Holds a Xamarin.Essentials Placemark and starts null, so a bound source must supply it.
        /// </summary>
        public static readonly BindableProperty LockedPlacemarkProperty = BindableProperty.Create("LockedPlacemark", typeof(Placemark), typeof(SearchNameAndLocationVertical));
        public static readonly BindableProperty UnlockPlacemarkCommandProperty = BindableProperty.Create("UnlockPlacemarkCommand", typeof(ICommand), typeof(SearchNameAndLocationVertical));

        public Placemark LockedPlacemark
        {
            get { return (Placemark)GetValue(LockedPlacemarkProperty); }
            set { SetValue(LockedPlacemarkProperty, value); }
        }

        public ICommand UnlockPlacemarkCommand
        {
            get { return (ICommand)GetValue(UnlockPlacemarkCommandProperty); }
            set { SetValue(UnlockPlacemarkCommandProperty, value); }
        }

        /// <summary>
        /// InitializeComponent builds the children declared in the XAML, which the XamlCompilation
        /// attribute compiles ahead of time rather than parsing at runtime.
        /// </summary>
        public SearchNameAndLocationVertical()
        {
            InitializeComponent();
        }
    }
}
