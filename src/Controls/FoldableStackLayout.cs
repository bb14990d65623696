/*
 * Shows or hides the layout by animating vertical scale and opacity between 0 and 1 whenever the
 * bindable Unfolded property changes. The constructor applies the starting state without
 * animation, and later changes animate over 250 ms. While the animation runs, input is blocked.
 * When it ends, the current Unfolded value decides whether input is re-enabled or the layout is
 * hidden.
 */
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class FoldableStackLayout : StackLayout
    {
        public static readonly BindableProperty UnfoldedProperty = BindableProperty.Create(nameof(Unfolded),
            typeof(bool), typeof(FoldableStackLayout), false, BindingMode.OneWay, propertyChanged: OnUnfoldedChanged);

        public bool Unfolded
        {
            get => (bool) GetValue(UnfoldedProperty);
            set => SetValue(UnfoldedProperty, value);
        }

        private static void OnUnfoldedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var folding = bindable as FoldableStackLayout;
            if (folding != null)
                folding.UpdateFolding((bool) newValue);
        }

        public FoldableStackLayout()
        {
            // Anchoring at the top makes the ScaleY animation fold toward the top edge rather than
            // the center.
            AnchorY = 0;
            // Lets InputTransparent on this layout also block taps on its children during the
            // animation.
            CascadeInputTransparent = true;

            UpdateFolding(Unfolded, false);
        }

        void UpdateFolding(bool open, bool animate = true)
        {
            if (animate)
            {
                // Becomes visible in both directions so that a fold can be seen shrinking; hiding
                // happens only when it finishes.
                InputTransparent = true;
                IsVisible = true;                

                var animation = new Animation(d =>
                {
                    ScaleY = d;
                    Opacity = d;
                }, start: open ? 0 : 1, end: open ? 1 : 0, Easing.SinInOut, finished: UpdateEnabled);

                animation.Commit(this, "unfold", length: 250, easing: Easing.SinInOut,
                    finished: AnimationFinished);
            }
            else
            {
                InputTransparent = !open;
                IsVisible = open;
                // Resets scale and opacity so that a layout later shown without animation is not
                // stuck at the values a fold left behind.
                ScaleY = 1;
                Opacity = 1;
            }
        }

        void AnimationFinished(double value, bool cancelled)
        {
            // Reads Unfolded at completion rather than the direction that was started, so the
            // final state follows the latest setting.
            if (Unfolded)
               InputTransparent = false;
            else
                IsVisible = false;
        }
        void UpdateEnabled()
        {
            if (Unfolded)
                InputTransparent = false;
            else
               IsVisible = false;
        }
    }
}
