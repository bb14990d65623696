/*
 * A content view whose three boolean bindable properties toggle visibility of the gallery
 * carousel, the brands section and the links section through static change callbacks. It also
 * sizes the logo image. When the image loads, its height-to-width ratio is stored in a field. That
 * ratio is applied then and again whenever the logo's width changes, so the height follows layout,
 * with each height update posted to the main thread.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using FENNORIX.Views;
using FENNORIX.Services;
using Prism.Navigation;
using Plugin.Media.Abstractions;
using Plugin.Media;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using MixERP.Net.VCards;
using MixERP.Net.VCards.Models;
using MixERP.Net.VCards.Types;
using Plugin.FirebasePushNotification;
using FENNORIX.Popups;
using Prism.Services;
using FENNORIX.Model;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Controls
{
    /// <summary>
    /// Control used to display information about elements
    /// </summary>
    public partial class ElementDetail : ContentView
    {
        /// <summary>
        /// Height divided by width of the last loaded logo image; it is zero until Success fires,
        /// so a width change before any load requests a height of 0.
        /// </summary>
        private double logoAspect;

        public bool ShowGallery
        {
            get { return (bool)GetValue(ShowGalleryProperty); }
            set { SetValue(ShowGalleryProperty, value); }
        }

        private static void OnShowGalleryChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The pattern checks skip the update when the bindable is another type or the new
            // value is not a bool.
            if (bindable is ElementDetail c && newValue is bool value)
            {
                c.galleryCarousel.IsVisible = value;
            }
        }

        public bool ShowBrands
        {
            get { return (bool)GetValue(ShowBrandsProperty); }
            set { SetValue(ShowBrandsProperty, value); }
        }

        private static void OnShowBrandsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ElementDetail c && newValue is bool value)
            {
                // The label and its list are switched together so the heading and its content show
                // or hide as one.
                c.brandsLabel.IsVisible = value;
                c.brands.IsVisible = value;
            }
        }

        public bool ShowLinks
        {
            get { return (bool)GetValue(ShowLinksProperty); }
            set { SetValue(ShowLinksProperty, value); }
        }

        private static void OnShowLinksChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ElementDetail c && newValue is bool value)
            {
                c.linksLabel.IsVisible = value;
                c.links.IsVisible = value;
            }
        }

        /// <summary>
        /// Control used to display information about elements
        /// </summary>
        public ElementDetail()
        {
            InitializeComponent();
            // Success supplies the ratio, while width changes recompute the height after layout,
            // which may come before or after the image load.
            logo.Success += Logo_Success;
            logo.PropertyChanged += Logo_PropertyChanged;
        }

        private void Logo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Width")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The height is capped at the width: with width 200, a ratio of 1.5 gives 200
                    // and a ratio of 0.5 gives 100.
                    logo.HeightRequest = Math.Min(logo.Width * logoAspect, logo.Width);
                });
            }
        }

        private void Logo_Success(object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e)
        {
            // The double cast avoids integer division; for example, 300 by 600 gives 0.5 rather
            // than 0.
            logoAspect = (double)e.ImageInformation.OriginalHeight / e.ImageInformation.OriginalWidth;
            Device.BeginInvokeOnMainThread(() =>
            {
                logo.HeightRequest = Math.Min(logo.Width * logoAspect, logo.Width);
            });
        }
    }
}
