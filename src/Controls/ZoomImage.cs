using System;
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    /// <summary>
    /// Image that zooms with a pinch (ZoomEnabled) or a double tap (DoubleTapToZoomEnabled) and
    /// is dragged while zoomed (ScrollEnabled); a single tap raises OnTapped.
    /// </summary>
    public class ZoomImage : Image
    {
        const double MaxScale = 4;
        double startX, startY;

        public bool ZoomEnabled { get; set; }
        public bool ScrollEnabled { get; set; }
        public bool DoubleTapToZoomEnabled { get; set; }

        public event Action OnTapped;

        public ZoomImage()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => OnTapped?.Invoke();
            GestureRecognizers.Add(tap);

            var doubleTap = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            doubleTap.Tapped += (s, e) =>
            {
                if (DoubleTapToZoomEnabled)
                    ZoomTo(Scale > 1 ? 1 : 2);
            };
            GestureRecognizers.Add(doubleTap);

            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += (s, e) =>
            {
                // e.Scale is relative to the previous update.
                if (ZoomEnabled && e.Status == GestureStatus.Running)
                    ZoomTo(Scale * e.Scale);
            };
            GestureRecognizers.Add(pinch);

            var pan = new PanGestureRecognizer();
            pan.PanUpdated += (s, e) =>
            {
                if (!ScrollEnabled || Scale <= 1)
                    return;
                if (e.StatusType == GestureStatus.Started)
                {
                    startX = TranslationX;
                    startY = TranslationY;
                }
                else if (e.StatusType == GestureStatus.Running)
                    MoveTo(startX + e.TotalX, startY + e.TotalY);
            };
            GestureRecognizers.Add(pan);
        }

        void ZoomTo(double scale)
        {
            Scale = Math.Max(1, Math.Min(MaxScale, scale));
            MoveTo(TranslationX, TranslationY);
        }

        /// <summary>
        /// Scaling is about the centre, so the image may move by half its grown size each way
        /// before an edge comes into view; at scale 1 it stays centred.
        /// </summary>
        void MoveTo(double x, double y)
        {
            double maxX = Width * (Scale - 1) / 2, maxY = Height * (Scale - 1) / 2;
            TranslationX = Math.Max(-maxX, Math.Min(maxX, x));
            TranslationY = Math.Max(-maxY, Math.Min(maxY, y));
        }
    }
}
