/*
 * Builds the element detail view in code: a padded vertical stack of sections inside a white
 * scroll view, hidden while Loading is true. Each section binds its visibility through converters
 * looked up by key in the application resources, and the contact row binds commands and enable
 * flags. Those resources must be registered before InitializeComponent runs.
 */
using System;
using System.Linq;
using FENNORIX.Helpers;
using FENNORIX.Misc;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElementDetail : ContentView
    {
        private ScrollView scroll;
        /// <summary>
        /// Its IsVisible is the binding source for the plain name label, so the name appears only
        /// when the gallery is hidden.
        /// </summary>
        private Grid galleryCarousel;
        private CachedImage logo;
        private StackLayout positions;
        private Label brandsLabel;
        private FlexLayout brands;
        private Label linksLabel;
        private StackLayout links;

        private void InitializeComponent()
        {
            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(16, 16, 16, 24),
                Spacing = 0
            };
            content.SetBinding(IsVisibleProperty, new Binding("Loading", converter: Converter("cnvBoolNegate")));

            galleryCarousel = new Grid { Margin = new Thickness(-17, 8, -17, 0) };
            galleryCarousel.SetBinding(IsVisibleProperty, new Binding("Gallery", converter: Converter("cnvNullToBool")));
            galleryCarousel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            galleryCarousel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var carousel = new CarouselView();
            carousel.SetBinding(ItemsView.ItemsSourceProperty, "Gallery");
            carousel.HeightRequest = 400;
            carousel.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
            {
                SnapPointsAlignment = SnapPointsAlignment.Center,
                SnapPointsType = SnapPointsType.MandatorySingle
            };
            carousel.ItemTemplate = CreateGalleryItemTemplate();
            galleryCarousel.Children.Add(carousel);

            var galleryTitle = new Label
            {
                FontFamily = "RobotoBoldItalic",
                FontSize = NamedFontSize(NamedSize.Large),
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                InputTransparent = true
            };
            galleryTitle.SetBinding(Label.TextProperty, "Element.Name");
            galleryCarousel.Children.Add(galleryTitle);
            content.Children.Add(galleryCarousel);

            var nameLabel = new Label
            {
                FontFamily = "RobotoBoldItalic",
                FontSize = NamedFontSize(NamedSize.Large),
                TextColor = Color.Black,
                Margin = new Thickness(0, 10, 0, 0)
            };
            nameLabel.SetBinding(Label.TextProperty, "Element.Name");
            nameLabel.SetBinding(IsVisibleProperty, new Binding("IsVisible", converter: Converter("cnvBoolNegate"), source: galleryCarousel));
            content.Children.Add(nameLabel);

            logo = new CachedImage
            {
                DownsampleToViewSize = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(40, 30)
            };
            logo.SetBinding(CachedImage.SourceProperty, "Element.Logo");
            logo.SetBinding(IsEnabledProperty, new Binding("Element.Logo", converter: Converter("cnvNullToBool")));
            logo.SetBinding(IsVisibleProperty, new Binding("Element.Logo", converter: Converter("cnvNullToBool")));
            content.Children.Add(logo);

            var detailsLabel = SectionLabel(new Thickness(0, 0, 0, 10), "details");
            detailsLabel.SetBinding(IsVisibleProperty, new Binding("Element.Description", converter: Converter("cnvNullToBool")));
            content.Children.Add(detailsLabel);

            var descriptionLabel = new Label
            {
                InputTransparent = true,
                FontFamily = "RobotoRegular",
                FontSize = NamedFontSize(NamedSize.Small),
                TextColor = Color.Black,
                TextType = TextType.Html
            };
            descriptionLabel.SetBinding(IsVisibleProperty, new Binding("Element.Description", converter: Converter("cnvNullToBool")));
            descriptionLabel.SetBinding(Label.TextProperty, "Element.Description");
            content.Children.Add(descriptionLabel);

            var locationLabel = SectionLabel(new Thickness(0, 20, 0, 20), "ourLocation");
            locationLabel.SetBinding(IsVisibleProperty, new Binding("Element.Positions", converter: Converter("cnvNullToBool")));
            content.Children.Add(locationLabel);

            positions = new StackLayout { Padding = 0, Spacing = 16 };
            positions.SetBinding(BindableLayout.ItemsSourceProperty, "Element.Positions");
            positions.SetBinding(IsVisibleProperty, new Binding("Element.Positions", converter: Converter("cnvNullToBool")));
            BindableLayout.SetItemTemplate(positions, CreatePositionTemplate());
            content.Children.Add(positions);

            brandsLabel = SectionLabel(new Thickness(0, 40, 0, 10), "brands");
            brandsLabel.TextTransform = TextTransform.Uppercase;
            brandsLabel.SetBinding(IsVisibleProperty, new Binding("Element.Brands", converter: Converter("cnvNullToBool")));
            content.Children.Add(brandsLabel);

            brands = new FlexLayout
            {
                Padding = 0,
                FlowDirection = FlowDirection.LeftToRight,
                Direction = FlexDirection.Row,
                AlignItems = FlexAlignItems.Start,
                AlignContent = FlexAlignContent.Start,
                JustifyContent = FlexJustify.Start,
                Wrap = FlexWrap.Wrap
            };
            brands.SetBinding(BindableLayout.ItemsSourceProperty, "Element.Brands");
            brands.SetBinding(IsVisibleProperty, new Binding("Element.Brands", converter: Converter("cnvNullToBool")));
            BindableLayout.SetItemTemplate(brands, CreateValueItemTemplate());
            content.Children.Add(brands);

            linksLabel = SectionLabel(new Thickness(0, 40, 0, 10), "shopnow");
            linksLabel.TextTransform = TextTransform.Uppercase;
            linksLabel.SetBinding(IsVisibleProperty, new Binding("Element.ShopLinks", converter: Converter("cnvNullToBool")));
            content.Children.Add(linksLabel);

            links = new StackLayout { Padding = 0, Spacing = 0 };
            links.SetBinding(BindableLayout.ItemsSourceProperty, "Element.ShopLinks");
            links.SetBinding(IsVisibleProperty, new Binding("Element.ShopLinks", converter: Converter("cnvNullToBool")));
            BindableLayout.SetItemTemplate(links, CreateShopLinkTemplate());
            content.Children.Add(links);

            content.Children.Add(SectionLabel(new Thickness(0, 40, 0, 10), "contacts"));

            var contactButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 8),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 8
            };
            contactButtons.Children.Add(ContactButton("OpenInstagram", "CanOpenInstagram", "ic_instagram"));
            contactButtons.Children.Add(ContactButton("OpenFacebook", "CanOpenFacebook", "ic_facebook"));
            contactButtons.Children.Add(ContactButton("OpenWeb", "CanOpenWeb", "ic_web"));
            contactButtons.Children.Add(ContactButton("OpenPhone", "CanOpenPhone", "ic_phone"));
            contactButtons.Children.Add(ContactButton("OpenEmail", "CanOpenEmail", "ic_email"));
            content.Children.Add(contactButtons);

            scroll = new ScrollView
            {
                BackgroundColor = Color.White,
                InputTransparent = false,
                Content = content
            };
            Grid.SetRow(scroll, 1);
            AbsoluteLayout.SetLayoutFlags(scroll, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(scroll, new Rectangle(0, 0, 1, 1));

            Content = scroll;
        }

        private static Label SectionLabel(Thickness margin, string textKey)
        {
            return new Label
            {
                Margin = margin,
                FontFamily = "RobotoBoldItalic",
                FontSize = NamedFontSize(NamedSize.Small),
                TextColor = Color.Black,
                Text = Translate(textKey)
            };
        }

        private static ImageButton ContactButton(string commandPath, string canOpenPath, string icon)
        {
            var button = new ImageButton();
            button.SetBinding(ImageButton.CommandProperty, commandPath);
            button.SetBinding(IsEnabledProperty, canOpenPath);
            // Opacity follows the same flag that drives IsEnabled.
            button.SetBinding(OpacityProperty, new Binding(canOpenPath, converter: Converter("cnvBoolDouble"), converterParameter: "!0.25"));
            button.BackgroundColor = Color.White;
            button.Source = icon;
            return button;
        }

        private static double NamedFontSize(NamedSize size)
        {
            return Device.GetNamedSize(size, typeof(Label));
        }

        private static IValueConverter Converter(string key)
        {
            // Throws if the key is absent or the resource is not an IValueConverter.
            return (IValueConverter)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
