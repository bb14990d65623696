/*
 * Builds, in code, one row of the employee list and resolves the static resources that row needs.
 * CreateEmployeeView wraps an ExpandableView in a gray ContentView; the white header shows the
 * employee text, and the details come from the template that CreateEmployeeDetailsView supplies.
 * Every binding path is resolved against the row's binding context: Filtered, Selected,
 * SelectCommand and Target. Colours and the converter come from FindStaticResource, which throws
 * if a key is missing.
 */
using System.Collections.Generic;
using AiForms.Effects;
using Expandable;
using FormsControls.Base;
using Xamarin.Forms;

namespace FENNORIX.Views
{
    public partial class EmployeesListPage : AnimationPage
    {
        private object CreateEmployeeView()
        {
            // The one-unit bottom padding lets the gray background show under the white
            // expandable, drawing a divider line between rows.
            var container = new ContentView
            {
                Padding = new Thickness(0, 0, 0, 1),
                BackgroundColor = (Color)FindStaticResource("grayColor")
            };
            // Rows are hidden rather than removed when Filtered is false.
            container.SetBinding(VisualElement.IsVisibleProperty, "Filtered");

            var expandable = new ExpandableView
            {
                BackgroundColor = Color.White
            };
            expandable.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0, 0));
            expandable.SetValue(StackLayout.SpacingProperty, 0d);
            expandable.SetValue(ExpandableView.CollapseAnimationLengthProperty, 160u);
            expandable.SetValue(ExpandableView.ExpandAnimationLengthProperty, 160u);
            // Tapping the header does not expand the row by itself; the row opens or closes only
            // when the bound Selected value changes.
            expandable.SetValue(ExpandableView.IsTouchToExpandEnabledProperty, false);
            expandable.SetBinding(ExpandableView.IsExpandedProperty, "Selected");

            var header = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 10),
                Spacing = 0
            };
            // The AddCommand effect runs SelectCommand with the row's Target when the header is
            // tapped, which is expected to change Selected and drive the expansion.
            header.SetBinding(AddCommand.CommandProperty, "SelectCommand");
            header.SetBinding(AddCommand.CommandParameterProperty, "Target");
            header.SetValue(AddCommand.EffectColorProperty, Color.Gray);

            var nameLabel = new Label
            {
                Margin = new Thickness(20, 0),
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontFamily = "RobotoBoldItalic",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            nameLabel.SetBinding(Label.TextProperty, "Target.CompositeName");
            // The name line's visibility comes from the cnvNullToBool converter applied to
            // CompositeName.
            nameLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("Target.CompositeName", converter: (IValueConverter)FindStaticResource("cnvNullToBool")));
            header.Children.Add(nameLabel);

            var entityLabel = new Label
            {
                Margin = new Thickness(20, 0, 20, 0),
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontFamily = "Roboto",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            entityLabel.SetBinding(Label.TextProperty, "Target.EntityName");
            header.Children.Add(entityLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(20, 4, 20, 0),
                TextColor = (Color)FindStaticResource("grayColor"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontFamily = "Roboto",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Target.Description");
            header.Children.Add(descriptionLabel);

            expandable.SetValue(ExpandableView.PrimaryViewProperty, header);
            // Details are built from a template, not an instance.
            expandable.SetValue(ExpandableView.SecondaryViewTemplateProperty, new DataTemplate(CreateEmployeeDetailsView));

            container.Content = expandable;
            return container;
        }

        /// <summary>
        /// Looks in the page's resources first, so a page key shadows an application key of the
        /// same name. For example, "grayColor" defined only at application level is found by the
        /// second check.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
