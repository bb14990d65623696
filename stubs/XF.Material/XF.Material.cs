// Stand-in for the XF.Material library (Material.Init, Material.PlatformConfiguration and
// MaterialTextField). Written from the app's callers, not from the library's source. MaterialTextField is
// a working text field: an Entry inside, its Text, Placeholder and ReturnCommand bound to the field's own.
using System.Windows.Input;
using Xamarin.Forms;

namespace XF.Material.Forms
{
    public static class Material
    {
        /// <summary>Status-bar settings; the bar itself is the phone's.</summary>
        public static MaterialPlatformConfiguration PlatformConfiguration { get; } = new MaterialPlatformConfiguration();

        /// <summary>
        /// Init does nothing in this stub, whereas XF.Material's Init sets up the library's
        /// resources for the application.
        /// </summary>
        public static void Init(Application application) { }
    }

    public class MaterialPlatformConfiguration
    {
        /// <summary>
        /// In this stub the call does nothing, whereas XF.Material sets the device's status-bar
        /// colour.
        /// </summary>
        public void ChangeStatusBarColor(Color color) { }
    }
}

namespace XF.Material.Forms.UI
{
    public class MaterialTextField : ContentView
    {
        public static readonly BindableProperty TextProperty = Create(nameof(Text), typeof(string), null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = Create(nameof(Placeholder), typeof(string), null);
        public static readonly BindableProperty ReturnCommandProperty = Create(nameof(ReturnCommand), typeof(ICommand), null);
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty PlaceholderColorProperty = Create(nameof(PlaceholderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty UnderlineColorProperty = Create(nameof(UnderlineColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TintColorProperty = Create(nameof(TintColor), typeof(Color), Color.Default);
        public static readonly BindableProperty AlwaysShowUnderlineProperty = Create(nameof(AlwaysShowUnderline), typeof(bool), false);
        public static readonly BindableProperty IsSpellCheckEnabledProperty = Create(nameof(IsSpellCheckEnabled), typeof(bool), true);
        public static readonly BindableProperty IsAutoCapitalizationEnabledProperty = Create(nameof(IsAutoCapitalizationEnabled), typeof(bool), true);
        public static readonly BindableProperty HorizontalPaddingProperty = Create(nameof(HorizontalPadding), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty PlaceholderFontFamilyProperty = Create(nameof(PlaceholderFontFamily), typeof(string), null);
        public static readonly BindableProperty TextFontFamilyProperty = Create(nameof(TextFontFamily), typeof(string), null);
        public static readonly BindableProperty TextFontSizeProperty = Create(nameof(TextFontSize), typeof(double), 16d);

        static BindableProperty Create(string name, System.Type type, object defaultValue, BindingMode mode = BindingMode.OneWay) =>
            BindableProperty.Create(name, type, typeof(MaterialTextField), defaultValue, mode);

        public MaterialTextField()
        {
            // Eight properties reach the Entry. UnderlineColor, TintColor, AlwaysShowUnderline,
            // IsAutoCapitalizationEnabled, HorizontalPadding and PlaceholderFontFamily are only
            // stored and change nothing on screen, unlike XF.Material, whose field draws its
            // underline, tint and padding from them.
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(nameof(Text), BindingMode.TwoWay, source: this));
            entry.SetBinding(Entry.PlaceholderProperty, new Binding(nameof(Placeholder), source: this));
            entry.SetBinding(Entry.ReturnCommandProperty, new Binding(nameof(ReturnCommand), source: this));
            entry.SetBinding(Entry.TextColorProperty, new Binding(nameof(TextColor), source: this));
            entry.SetBinding(Entry.PlaceholderColorProperty, new Binding(nameof(PlaceholderColor), source: this));
            entry.SetBinding(Entry.FontFamilyProperty, new Binding(nameof(TextFontFamily), source: this));
            entry.SetBinding(Entry.FontSizeProperty, new Binding(nameof(TextFontSize), source: this));
            entry.SetBinding(InputView.IsSpellCheckEnabledProperty, new Binding(nameof(IsSpellCheckEnabled), source: this));
            Content = entry;
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color UnderlineColor { get => (Color)GetValue(UnderlineColorProperty); set => SetValue(UnderlineColorProperty, value); }
        public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
        public bool AlwaysShowUnderline { get => (bool)GetValue(AlwaysShowUnderlineProperty); set => SetValue(AlwaysShowUnderlineProperty, value); }
        public bool IsSpellCheckEnabled { get => (bool)GetValue(IsSpellCheckEnabledProperty); set => SetValue(IsSpellCheckEnabledProperty, value); }
        public bool IsAutoCapitalizationEnabled { get => (bool)GetValue(IsAutoCapitalizationEnabledProperty); set => SetValue(IsAutoCapitalizationEnabledProperty, value); }
        public Thickness HorizontalPadding { get => (Thickness)GetValue(HorizontalPaddingProperty); set => SetValue(HorizontalPaddingProperty, value); }
        public string PlaceholderFontFamily { get => (string)GetValue(PlaceholderFontFamilyProperty); set => SetValue(PlaceholderFontFamilyProperty, value); }
        public string TextFontFamily { get => (string)GetValue(TextFontFamilyProperty); set => SetValue(TextFontFamilyProperty, value); }
        public double TextFontSize { get => (double)GetValue(TextFontSizeProperty); set => SetValue(TextFontSizeProperty, value); }
    }
}
