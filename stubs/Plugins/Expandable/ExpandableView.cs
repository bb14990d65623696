// Stand-in for ExpandableView (Expandable.ExpandableView). Written from the app's callers
// (Views/EmployeesListPage*.xaml.cs), not from the library's source. A StackLayout that shows PrimaryView
// and, while IsExpanded, a view made from SecondaryViewTemplate. There is no animation engine here, so the
// lengths are only kept.
using Xamarin.Forms;

namespace Expandable
{
    public class ExpandableView : StackLayout
    {
        public static readonly BindableProperty PrimaryViewProperty = BindableProperty.Create(nameof(PrimaryView), typeof(View), typeof(ExpandableView), null,
            propertyChanged: (b, o, n) => ((ExpandableView)b).SetPrimary((View)o, (View)n));
        public static readonly BindableProperty SecondaryViewTemplateProperty = BindableProperty.Create(nameof(SecondaryViewTemplate), typeof(DataTemplate), typeof(ExpandableView), null,
            propertyChanged: (b, o, n) => ((ExpandableView)b).Refresh(true));
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableView), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ExpandableView)b).Refresh(false));
        /// <summary>
        /// No tap gesture is attached to the primary view, so this setting has no effect here; in
        /// the library, a tap on the primary view toggles IsExpanded while it is true.
        /// </summary>
        public static readonly BindableProperty IsTouchToExpandEnabledProperty = BindableProperty.Create(nameof(IsTouchToExpandEnabled), typeof(bool), typeof(ExpandableView), true);
        public static readonly BindableProperty ExpandAnimationLengthProperty = BindableProperty.Create(nameof(ExpandAnimationLength), typeof(uint), typeof(ExpandableView), 250u);
        public static readonly BindableProperty CollapseAnimationLengthProperty = BindableProperty.Create(nameof(CollapseAnimationLength), typeof(uint), typeof(ExpandableView), 250u);

        View secondary;

        public View PrimaryView { get => (View)GetValue(PrimaryViewProperty); set => SetValue(PrimaryViewProperty, value); }
        public DataTemplate SecondaryViewTemplate { get => (DataTemplate)GetValue(SecondaryViewTemplateProperty); set => SetValue(SecondaryViewTemplateProperty, value); }
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }
        public bool IsTouchToExpandEnabled { get => (bool)GetValue(IsTouchToExpandEnabledProperty); set => SetValue(IsTouchToExpandEnabledProperty, value); }
        public uint ExpandAnimationLength { get => (uint)GetValue(ExpandAnimationLengthProperty); set => SetValue(ExpandAnimationLengthProperty, value); }
        public uint CollapseAnimationLength { get => (uint)GetValue(CollapseAnimationLengthProperty); set => SetValue(CollapseAnimationLengthProperty, value); }

        void SetPrimary(View old, View view)
        {
            if (old != null)
                Children.Remove(old);
            if (view != null)
                Children.Insert(0, view);
        }

        /// <summary>Shows or hides the secondary view; a new template drops the view made from the old one.</summary>
        void Refresh(bool templateChanged)
        {
            if (secondary != null && (templateChanged || !IsExpanded))
            {
                Children.Remove(secondary);
                secondary = null;
            }
            if (IsExpanded && secondary == null && SecondaryViewTemplate != null)
            {
                secondary = (View)SecondaryViewTemplate.CreateContent();
                Children.Add(secondary);
            }
        }
    }
}
