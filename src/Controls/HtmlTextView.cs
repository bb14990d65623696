/*
 * A Label with one extra bindable color property, HtmlLinkColor, which defaults to blue; the class
 * itself never reads it.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class HtmlTextView : Label
    {
        public static BindableProperty HtmlLinkColorProperty = BindableProperty.Create(nameof(HtmlLinkColor),
            typeof(Color), typeof(HtmlTextView), Color.Blue);
        public Color HtmlLinkColor
        {
            get => (Color)GetValue(HtmlLinkColorProperty);
            set => SetValue(HtmlLinkColorProperty, value);
        }
    }
}
