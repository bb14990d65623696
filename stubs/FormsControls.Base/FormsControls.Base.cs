// Stand-in for the FormsControls.Base page-transition library (AnimationPage, AnimationNavigationPage
// and the page animations). Written from the app's callers, not from the library's source: pages keep
// the animation they declare; the transition itself is the phone's to draw.
using Xamarin.Forms;

namespace FormsControls.Base
{
    public enum AnimationDuration { Short, Medium }

    public enum AnimationSubtype { Default, FromRight, FromTop, FromBottom }

    public interface IPageAnimation
    {
        AnimationDuration Duration { get; set; }
        AnimationSubtype Subtype { get; set; }
    }

    public abstract class PageAnimationBase : IPageAnimation
    {
        public AnimationDuration Duration { get; set; } = AnimationDuration.Medium;
        public AnimationSubtype Subtype { get; set; } = AnimationSubtype.Default;
    }

    public class SlidePageAnimation : PageAnimationBase { }

    public class PushPageAnimation : PageAnimationBase { }

    public class LandingPageAnimation : PageAnimationBase { }

    public class RollPageAnimation : PageAnimationBase { }

    /// <summary>A content page that carries the animation shown when it is pushed or popped.</summary>
    public class AnimationPage : ContentPage
    {
        public static readonly BindableProperty PageAnimationProperty =
            BindableProperty.Create(nameof(PageAnimation), typeof(IPageAnimation), typeof(AnimationPage));

        public IPageAnimation PageAnimation
        {
            get => (IPageAnimation)GetValue(PageAnimationProperty);
            set => SetValue(PageAnimationProperty, value);
        }
    }

    /// <summary>A navigation page whose pushes and pops use the pages' own animations.</summary>
    public class AnimationNavigationPage : NavigationPage
    {
        public AnimationNavigationPage() { }
    }
}
