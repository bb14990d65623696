// Stand-in for the Plugin.Iconize icon library and its FontAwesome and Material font modules. Written
// from the app's callers, not from the library's source: the modules are only registered here; the
// icon glyphs are the phone's to draw.
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Plugin.Iconize
{
    public interface IIconModule
    {
        string FontFamily { get; }
    }

    public static class Iconize
    {
        public static IList<IIconModule> Modules { get; } = new List<IIconModule>();

        public static IconizeBuilder With(IIconModule module) => new IconizeBuilder().With(module);
    }

    public class IconizeBuilder
    {
        public IconizeBuilder With(IIconModule module)
        {
            if (!Iconize.Modules.Any(m => m.GetType() == module.GetType()))
                Iconize.Modules.Add(module);
            return this;
        }
    }

    public class IconButton : Button
    {
    }

    public class IconLabel : Label
    {
    }
}

namespace Plugin.Iconize.Fonts
{
    public abstract class IconModule : IIconModule
    {
        protected IconModule(string fontFamily) { FontFamily = fontFamily; }

        public string FontFamily { get; }
    }

    public class FontAwesomeSolidModule : IconModule
    {
        public FontAwesomeSolidModule() : base("FontAwesome5Solid") { }
    }

    public class FontAwesomeBrandsModule : IconModule
    {
        public FontAwesomeBrandsModule() : base("FontAwesome5Brands") { }
    }

    public class FontAwesomeRegularModule : IconModule
    {
        public FontAwesomeRegularModule() : base("FontAwesome5Regular") { }
    }

    public class MaterialModule : IconModule
    {
        public MaterialModule() : base("MaterialIcons") { }
    }
}
