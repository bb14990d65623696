/*
 * Builds the item template for values shown inside a FlexLayout, each as a single-line bold italic
 * label. Item views size themselves from the Width of their nearest FlexLayout ancestor through a
 * converter resource, which FindResource locates by walking up the element tree before falling
 * back to application resources.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public partial class ElementDetail : ContentView
    {
        /// <summary>
        /// Each label binds to the item itself through the "." path and ignores touches, while the
        /// padded ContentView wrapper carries the sizing.
        /// </summary>
        private DataTemplate CreateValueItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = "RobotoBoldItalic",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    MaxLines = 1,
                    InputTransparent = true,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(0, 0, 8, 0)
                };
                label.SetBinding(Label.TextProperty, ".");

                var view = new ContentView
                {
                    Padding = new Thickness(0, 4, 0, 4)
                };
                // Grow 1 lets a view absorb spare space in its line, while both width requests
                // follow the ancestor's converted Width.
                FlexLayout.SetGrow(view, 1f);
                view.SetBinding(VisualElement.MinimumWidthRequestProperty, CreateHalfWidthBinding());
                view.SetBinding(VisualElement.WidthRequestProperty, CreateHalfWidthBinding());
                view.Content = label;
                return view;
            });
        }

        private Binding CreateHalfWidthBinding()
        {
            return new Binding(
                "Width",
                converter: FindResource("cnvMultiply") as IValueConverter,
                converterParameter: "0.499",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(FlexLayout)));
        }

        /// <summary>
        /// Nearest resources win, and the result is null when the key is found nowhere.
        /// </summary>
        private object FindResource(string key)
        {
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue;

            return null;
        }
    }
}
