/*
 * On iOS, a Label that copies each positive laid-out Width into WidthRequest, pinning later
 * measurements to that width; on other platforms it acts as a plain Label.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class LabelForceWidthRequest : Label
    {
        public LabelForceWidthRequest()
        {
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (Device.RuntimePlatform != Device.iOS)
                return;

            if (propertyName == "Width" && Width > 0)
                WidthRequest = Width;
        }
    }
}
