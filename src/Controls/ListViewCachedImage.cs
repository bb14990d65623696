/*
 * A cached image that makes its enclosing ViewCell re-measure when the image's height changes, so
 * list rows can resize after an image loads. Outside Android, the first Height change is only
 * recorded. Each later change walks up the parent chain to the nearest ViewCell and queues
 * ForceUpdateSize on the main thread.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class ListViewCachedImage : CachedImage
    {
        /// <summary>
        /// Stays null until the first height arrives, so the initial layout does not force a cell
        /// resize.
        /// </summary>
        double? lastHeight;

        public ListViewCachedImage()
        {
        }

        void OnFileWriteFinished(object sender, FFImageLoading.Forms.CachedImageEvents.FileWriteFinishedEventArgs e) => ForceViewCellUpdateSize();
        void OnImageFinished(object sender, FFImageLoading.Forms.CachedImageEvents.FinishEventArgs e) => ForceViewCellUpdateSize();
        

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Height")
            {
                if (Device.RuntimePlatform != Device.Android)
                {
                    if (lastHeight.HasValue)
                        ForceViewCellUpdateSize();

                    lastHeight = Height;
                }
            }
        }

        void ForceViewCellUpdateSize()
        {
            Element parent = Parent;

            while (parent != null)
            {
                if (parent is ViewCell vc)
                {
                    // Queued rather than called directly, so the cell re-measures after the
                    // current property change has been handled.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        vc.ForceUpdateSize();
                    });

                    // Only the nearest enclosing cell is updated.
                    break;
                }

                parent = parent.Parent;
            }
        }
    }
}
