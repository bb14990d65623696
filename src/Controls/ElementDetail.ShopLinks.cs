/*
 * Builds the data template for one shop link item: a single-line label with a translated prefix in
 * regular weight, followed by the item's Name in bold. The label is wrapped in a ContentView with
 * a light gray touch effect. Tapping the view runs the OpenUrl command of the nearest enclosing
 * ElementDetail's binding context and passes the item's Url, so one command on the detail's view
 * model serves every link.
 */
using FENNORIX.Misc;
using FormsControls.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using AiForms.Effects;

namespace FENNORIX.Controls
{
    public partial class ElementDetail : ContentView
    {
        static DataTemplate CreateShopLinkTemplate()
        {
            return new DataTemplate(() =>
            {
                var shopOnSpan = new Span
                {
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Text = (string)new TranslateExtension { Text = "shopon" }.ProvideValue(null),
                    FontFamily = "RobotoRegular"
                };

                var nameSpan = new Span
                {
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontFamily = "RobotoBold"
                };
                // The bound Name is set as a span of its own, so only the name is bold while the
                // prefix stays regular.
                nameSpan.SetBinding(Span.TextProperty, "Name");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(shopOnSpan);
                formattedText.Spans.Add(nameSpan);

                // MaxLines 1 keeps a long name on one line.
                var label = new Label
                {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Center,
                    MaxLines = 1,
                    FormattedText = formattedText
                };

                var view = new ContentView
                {
                    Padding = new Thickness(0, 4),
                    Content = label
                };
                // The item's binding context is the link itself, so the command is looked up on
                // the ElementDetail ancestor's binding context instead.
                view.SetBinding(AddCommand.CommandProperty, new Binding("BindingContext.OpenUrl",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(ElementDetail))));
                view.SetBinding(AddCommand.CommandParameterProperty, "Url");
                AddCommand.SetEffectColor(view, Color.LightGray);

                return view;
            });
        }
    }

}
