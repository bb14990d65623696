/*
 * Builds a tappable horizontal row holding a 24x24 icon and an uppercase label, made tappable
 * through the AiForms AddCommand effect. The icon's source and the label's font family follow the
 * control's Source and FontFamily through bindings whose context is the control itself. Text is
 * pushed to the label by a property-changed callback instead. Each new Command is handed to the
 * effect.
 */
using System;
using AiForms.Effects;
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    class BurgerButton : StackLayout
    {

        /// <summary>
        /// CommandChanged runs on every new Command value, so the effect always holds the latest
        /// command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand),
           typeof(BurgerButton), default(System.Windows.Input.ICommand), BindingMode.OneWay, null, CommandChanged);

        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create("FontFamily", typeof(string), typeof(BurgerButton),
            default(string), BindingMode.OneWay);

        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(BurgerButton), default(string), BindingMode.OneWay, null, TextChanged);

        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source", typeof(ImageSource), typeof(BurgerButton), default(ImageSource), BindingMode.OneWay);
        Label lbl;
        /// <summary>
        /// Passes the new Command to the AddCommand effect, so a tap on the row runs it; bindables
        /// that are not a BurgerButton are ignored.
        /// </summary>
        static void CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var btn = bindable as BurgerButton;
            if (btn != null)
            {
                AddCommand.SetCommand(btn, btn.Command);
            }
        }

        public System.Windows.Input.ICommand Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        public String FontFamily
        {
            get { return (String)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        /// <summary>
        /// The label has no binding to Text, so this callback is its only source: "Home" is shown
        /// as "HOME", and a null Text leaves the label text null through the ?. operator.
        /// </summary>
        static void TextChanged(BindableObject bindable, object oldValue, object newValue)
        {

            var btn = bindable as BurgerButton;
            if (btn != null)
            {
                // lbl is created in the constructor, which runs before any Text value can be set,
                // so it is non-null here.
                btn.lbl.Text = btn.Text?.ToUpper();
            }

        }

        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public BurgerButton()
        {
            this.Padding = new Thickness(20, 4);
            Spacing = 10;
            // Gray is the tap highlight color of the AddCommand effect.
            AddCommand.SetEffectColor(this, Color.Gray);
            Orientation = StackOrientation.Horizontal;
            // With the control itself as BindingContext, the binding path "Source" resolves
            // against this control's Source property.
            var image = new Image()
            {
                BindingContext = this,
                HeightRequest = 24,
                WidthRequest = 24,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center
            };

            image.SetBinding(Image.SourceProperty, nameof(this.Source));
            this.Children.Add(image);

            lbl = new Label()
            {
                BindingContext = this,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            // FontFamily reaches the label through a binding, unlike Text, which keeps its
            // original case here.
            lbl.SetBinding(Label.FontFamilyProperty, nameof(this.FontFamily));

            this.Children.Add(lbl);
        }
    }
}
