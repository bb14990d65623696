/*
 * Builds the item template for a list of positions. Each row is a tappable container that runs the
 * NavigateToPositionCommand of the enclosing ElementDetail's binding context, passing the tapped
 * item. The row shows the item's name, its composite description and a fixed translated caption.
 */
using AiForms.Effects;
using FENNORIX.Misc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Controls
{
    [XamlFilePath("Controls/ElementDetail.xaml")]
    public partial class ElementDetail : ContentView
    {
        static DataTemplate
        CreatePositionTemplate() {
            // The factory lambda runs once per realized item, so every row gets its own views and
            // bindings.
            return new DataTemplate(() =>
            {
                var container = new ContentView { Padding = new Thickness(0D) };
                // The relative source walks up to the nearest ElementDetail, so the command comes
                // from the detail view's context instead of the row item, whose context is the
                // position itself.
                container.SetBinding(AddCommand.CommandProperty,
                    new Binding("BindingContext.NavigateToPositionCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ElementDetail))));
                // The "." path passes the whole item object as the command parameter.
                container.SetBinding(AddCommand.CommandParameterProperty, new Binding("."));
                container.SetValue(AddCommand.EffectColorProperty, Color.LightGray);

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 2D,
                    BackgroundColor = Color.Transparent
                };

                var nameLabel = new Label
                {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = "RobotoBold",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    MaxLines = 1,
                    InputTransparent = true
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                stack.Children.Add(nameLabel);

                var descriptionLabel = new Label
                {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontFamily = "RobotoItalic",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    MaxLines = 1,
                    InputTransparent = true,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("CustomCompositeString"));
                stack.Children.Add(descriptionLabel);

                var directionsLabel = new Label
                {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    Text = (string)new TranslateExtension { Text = "getDirections" }.ProvideValue(null),
                    FontFamily = "RobotoBold",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    MaxLines = 1,
                    InputTransparent = true
                };
                stack.Children.Add(directionsLabel);

                // Wrapping the stack makes the whole row the tap target.
                container.Content = stack;
                return container;
            });
        }
    }
}
