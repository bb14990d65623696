using System;

using FENNORIX.Localizations;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Misc
{
    /// <summary>
    /// {misc:Translate key}: the app's string for the key, in the current language
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            return AppResources.ResourceManager.GetString(Text, AppResources.Culture) ?? Text;
        }
    }
}
