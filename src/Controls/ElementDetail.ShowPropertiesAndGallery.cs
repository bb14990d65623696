/*
 * Defines three boolean bindable properties that toggle the gallery, brands and links sections,
 * and builds the item template used to render each gallery entry. Each property defaults to true,
 * binds two-way and calls its own OnShow...Changed handler when its value changes. The template
 * shows a full-cell image with a white corner mark, and a tap runs the item's command.
 */
using System.Linq;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Controls
{
    public partial class ElementDetail : ContentView
    {
        /// <summary>
        /// Two-way mode means a change made inside the control is written back to the bound source,
        /// not only read from it.
        /// </summary>
        public static readonly BindableProperty ShowGalleryProperty = BindableProperty.Create(
            propertyName: nameof(ShowGallery),
            returnType: typeof(bool),
            declaringType: typeof(ElementDetail),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnShowGalleryChanged
        );

        public static readonly BindableProperty ShowBrandsProperty = BindableProperty.Create(
            propertyName: nameof(ShowBrands),
            returnType: typeof(bool),
            declaringType: typeof(ElementDetail),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnShowBrandsChanged
        );

        public static readonly BindableProperty ShowLinksProperty = BindableProperty.Create(
            propertyName: nameof(ShowLinks),
            returnType: typeof(bool),
            declaringType: typeof(ElementDetail),
            defaultValue: true,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnShowLinksChanged
        );

        private static DataTemplate CreateGalleryItemTemplate()
        {
            // The factory runs once per rendered item, so every item gets its own layout,
            // recognizer and image instances.
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var tap = new TapGestureRecognizer();
                // Both paths resolve against the item's binding context, so the tapped item's
                // Target is passed to its own Command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "Command");
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Target");
                layout.GestureRecognizers.Add(tap);

                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    BackgroundColor = Color.Black
                };
                // Target feeds both the image source and the command parameter, so the tap hands
                // over the same value that is displayed.
                image.SetBinding(CachedImage.SourceProperty, "Target");
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
                layout.Children.Add(image);

                var marker = new AbsoluteLayout();
                // With all flags proportional, X and Y of 0.95 and 0.98 set the marker near the
                // bottom-right corner, at 9% of the width and 20% of the height.
                AbsoluteLayout.SetLayoutBounds(marker, new Rectangle(0.95, 0.98, 0.09, 0.2));
                AbsoluteLayout.SetLayoutFlags(marker, AbsoluteLayoutFlags.All);

                var verticalBar = new BoxView { Color = Color.White };
                // A width of 2 is absolute while X, Y and height are proportional, giving a 2-unit
                // bar on the marker's right edge at full height.
                AbsoluteLayout.SetLayoutBounds(verticalBar, new Rectangle(1, 1, 2, 1));
                AbsoluteLayout.SetLayoutFlags(verticalBar, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.HeightProportional);
                marker.Children.Add(verticalBar);

                var horizontalBar = new BoxView { Color = Color.White };
                // This bar mirrors the vertical one: full width, 2 units high, along the bottom
                // edge, so together they draw an L.
                AbsoluteLayout.SetLayoutBounds(horizontalBar, new Rectangle(1, 1, 1, 2));
                AbsoluteLayout.SetLayoutFlags(horizontalBar, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
                marker.Children.Add(horizontalBar);

                layout.Children.Add(marker);

                return layout;
            });
        }
    }
}
