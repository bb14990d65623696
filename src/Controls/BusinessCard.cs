/*
 * Builds a partner business card entirely in code: a text column bound to the card's Partner, a
 * logo on the right, and a share button overlaid at the bottom right. Every child view uses the
 * card itself as its BindingContext, so setting Partner, the font family properties or the
 * commands on the card reaches the children through bindings whose paths start at the card. A tap
 * anywhere on the card runs DetailCommand through the AiForms AddCommand effect, and the share
 * button runs ShareCommand the same way. The logo's height collapses to zero while it downloads or
 * after a failure, and is resized to the image's aspect ratio once it loads.
 */
using System;
using System.Linq;
using System.Windows.Input;
using FENNORIX.CustomRenderers;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    class BusinessCard : MaterialFrame
    {
        /// <summary>
        /// These properties have no default value or change callback; they take effect only through
        /// the bindings the constructor sets up on child views.
        /// </summary>
        public static readonly BindableProperty ShareCommandProperty = BindableProperty.Create(nameof(ShareCommand), typeof(ICommand), typeof(BusinessCard));
        public static readonly BindableProperty DownloadCommandProperty = BindableProperty.Create(nameof(DownloadCommand), typeof(ICommand), typeof(BusinessCard));
        public static readonly BindableProperty DetailCommandProperty = BindableProperty.Create(nameof(DetailCommand), typeof(ICommand), typeof(BusinessCard));
        public static readonly BindableProperty PartnerProperty = BindableProperty.Create(nameof(Partner), typeof(Partner), typeof(BusinessCard));
        public static readonly BindableProperty NormalFontFamilyProperty = BindableProperty.Create(nameof(NormalFontFamily), typeof(string), typeof(BusinessCard));
        public static readonly BindableProperty BoldFontFamilyProperty = BindableProperty.Create(nameof(BoldFontFamily), typeof(string), typeof(BusinessCard));
        public static readonly BindableProperty FENNORIXFontFamilyProperty = BindableProperty.Create(nameof(FENNORIXFontFamily), typeof(string), typeof(BusinessCard));

        public ICommand ShareCommand
        {
            get { return (ICommand)GetValue(ShareCommandProperty); }
            set { SetValue(ShareCommandProperty, value); }
        }
        public ICommand DownloadCommand
        {
            get { return (ICommand)GetValue(DownloadCommandProperty); }
            set { SetValue(DownloadCommandProperty, value); }
        }
        public ICommand DetailCommand
        {
            get { return (ICommand)GetValue(DetailCommandProperty); }
            set { SetValue(DetailCommandProperty, value); }
        }
        public Partner Partner
        {
            get { return (Partner)GetValue(PartnerProperty); }
            set { SetValue(PartnerProperty, value); }
        }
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
        public string FENNORIXFontFamily
        {
            get { return (string)GetValue(FENNORIXFontFamilyProperty); }
            set { SetValue(FENNORIXFontFamilyProperty, value); }
        }

        /// <summary>
        /// Kept as a field so the image event handlers can change its HeightRequest after
        /// construction.
        /// </summary>
        CachedImage logo;

        public BusinessCard()
        {

            // With the card as BindingContext, the "DetailCommand" path below resolves against
            // this card, so a tap on any part of the grid runs DetailCommand with a gray touch
            // effect.
            Grid container = new Grid()
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BindingContext = this,
            };
            container.SetBinding(AiForms.Effects.AddCommand.CommandProperty, "DetailCommand");
            AiForms.Effects.AddCommand.SetEffectColor(container, Color.Gray);

            // One auto-height row and two star columns in a 0.8:0.2 ratio, so the text takes 80%
            // of the width and the logo 20%.
            container.RowDefinitions.Add(new RowDefinition()
            {
                Height = GridLength.Auto,
            });
            container.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(0.8, GridUnitType.Star),
            });
            container.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(0.2, GridUnitType.Star),
            });
            // The order of children matters: the tagline must stay last, because it is fetched
            // below by its index.
            var informationStack = new StackLayout()
            {
                Padding = new Thickness(20, 20, 0, 20),
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Children =
                {
                    getLabel("Partner.Name",bold:true),
                    getSpacing(14),
                    getLabel("Partner.WebUrl",bold:false),
                    getLabel("Partner.CompositePositionsString",false),
                    getLabel("Partner.PhoneNumber",false),
                    getLabel("Partner.Email",false),
                    getSpacing(14),
                    getLabel("MERIDIAN PARTNER CIRCLE", false, false)
                }
            };
            // Replaces the NormalFontFamily binding that getLabel put on the tagline's FontFamily,
            // and stretches the text to 1.5 times its height.
            var taglineLabel = (Label)informationStack.Children[informationStack.Children.Count - 1];
            taglineLabel.SetBinding(Label.FontFamilyProperty, "FENNORIXFontFamily");
            taglineLabel.ScaleY = 1.5;


            // HeightRequest 100 applies only until the first download event or result resets it.
            logo = new CachedImage()
            {
                BindingContext = this,
                Margin = new Thickness(0, 20),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,

                HeightRequest = 100,
                LoadingPlaceholder = "blank",
            };
            // A new Partner.Logo value starts a new load, which raises the handlers below again.
            logo.SetBinding(CachedImage.SourceProperty, "Partner.Logo");
            logo.DownloadStarted += Logo_DownloadStarted;
            logo.Error += Logo_Error;
            logo.Success += Logo_Success;

            var buttons = new StackLayout()
            {
                Margin = 0,
                Padding = 0,
                Spacing = 10,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    getButton(AppResources.share,"ic_share","ShareCommand"),
                }
            };

            // The buttons share cell (0,0) with the text and span both columns, so they overlay
            // the card's bottom-right corner; being added last, they are drawn on top.
            container.Children.Add(informationStack, 0, 0);
            container.Children.Add(logo, 1, 0);
            container.Children.Add(buttons, 0, 0);
            Grid.SetColumnSpan(buttons, 2);

            Content = container;
        }

        /// <summary>
        /// The height follows the image's aspect ratio at the current width, capped at that width.
        /// logo.Width is a double, so the product is taken before the division and nothing is
        /// truncated. Example: width 80 and a 200x100 image give 80 * 100 / 200 = 40; a 100x300
        /// image gives 240, which is capped to 80.
        /// </summary>
        private void Logo_Success(object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e)
        {
            logo.HeightRequest = Math.Min(logo.Width, logo.Width * e.ImageInformation.OriginalHeight / e.ImageInformation.OriginalWidth);
        }

        /// <summary>
        /// A failed load leaves no empty gap beside the text.
        /// </summary>
        private void Logo_Error(object sender, FFImageLoading.Forms.CachedImageEvents.ErrorEventArgs e)
        {
            logo.HeightRequest = 0;
        }

        /// <summary>
        /// Hides the logo while it loads; Logo_Success restores a height.
        /// </summary>
        private void Logo_DownloadStarted(object sender, FFImageLoading.Forms.CachedImageEvents.DownloadStartedEventArgs e)
        {
            logo.HeightRequest = 0;
        }

        /// <summary>
        /// When isBinding is true, text is a binding path resolved against the card; when false, it
        /// is shown as literal text. bold only picks which font family property the label binds to.
        /// </summary>
        Label getLabel(string text, bool bold = false, bool isBinding = true)
        {
            var label = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                BindingContext = this,
                TextColor = Color.Black,
            };
            label.SetBinding(Label.FontFamilyProperty, bold ? "BoldFontFamily" : "NormalFontFamily");
            if (isBinding)
                label.SetBinding(Label.TextProperty, text);
            else
                label.Text = text;
            return label;
        }
        /// <summary>
        /// A transparent BoxView used as a vertical gap; in the information stack it adds to that
        /// stack's Spacing of 3 on both sides.
        /// </summary>
        View getSpacing(double height)
        {
            return new BoxView()
            {
                HeightRequest = height,
                Color = Color.Transparent,
            };
        }
        /// <summary>
        /// text is shown literally and image is used directly as the icon source;
        /// commandBindingPath is a property path on the card.
        /// </summary>
        View getButton(string text, string image, string commandBindingPath)
        {
            var label = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Text = text,
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                BindingContext = this,
            };
            label.SetBinding(Label.FontFamilyProperty, "NormalFontFamily");
            var stack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 2,
                Padding = 0,
                BindingContext = this,
                Children =
                {
                    new CachedImage(){Source = image, HeightRequest = 10,Aspect=Aspect.AspectFit},
                    label,
                }
            };
            // The effect sits on the whole stack, so a tap on the icon or on the label runs the
            // bound command.
            stack.SetBinding(AiForms.Effects.AddCommand.CommandProperty, commandBindingPath);
            AiForms.Effects.AddCommand.SetEffectColor(stack, Color.Gray);
            return stack;
        }
    }
}
