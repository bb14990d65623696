/*
 * Caps the displayed height of a cached image. When layout makes it taller than MaxHeight, it
 * requests MaxHeight and switches to AspectFill, so the image is cropped instead of shrunk. The
 * default of -1, or any negative value, turns the cap off.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class ImageWithMaxHeight : ListViewCachedImage
    {
        public static readonly BindableProperty MaxHeightProperty = BindableProperty.Create(nameof(MaxHeight),
            typeof(double), typeof(ImageWithMaxHeight), (double)-1, BindingMode.OneWay);

        public double MaxHeight
        {
            get => (double)GetValue(MaxHeightProperty);
            set => SetValue(MaxHeightProperty, value);
        }
        
        public ImageWithMaxHeight()
        {
            // Decodes the image at the size of the view instead of at full resolution.
            DownsampleToViewSize = true;
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == "Height")
                UpdateHeightRequest();
        }

        void UpdateHeightRequest()
        {
            if (MaxHeight < 0)
                return;

            if (Height > MaxHeight)
            {
                HeightRequest = MaxHeight;
                Aspect = Aspect.AspectFill;
            }
        }
    }
}
