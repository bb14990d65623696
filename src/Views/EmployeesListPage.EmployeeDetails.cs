/*
 * Builds the expanded detail section of an employee entry in code: two contact labels above a
 * horizontal bar of five icon actions. Every binding path is relative to the view's binding
 * context. That context is expected to expose a Target with PhoneNumber and Email, plus the Call,
 * Email, Share, Detail and Delete commands. Converters and the font are found by key through
 * FindResource, which checks page resources first and application resources second.
 */
using FormsControls.Base;
using FENNORIX.Views;
using FENNORIX.Misc;
using AiForms.Effects;
using Plugin.Iconize;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views
{
    public partial class EmployeesListPage : AnimationPage
    {
        // Builds the expanded part of an employee entry: contact details and the action bar.
        private object CreateEmployeeDetailsView()
        {
            // Zero padding and spacing stack the contact labels and the action bar directly on top
            // of each other.
            var rootLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0
            };

            // These paths match the availability bindings below, so each label and its icon follow
            // the same Target value.
            rootLayout.Children.Add(CreateContactLabel("Target.PhoneNumber", "employeePhone"));
            rootLayout.Children.Add(CreateContactLabel("Target.Email", "employeeEmail"));

            var actionsLayout = new StackLayout
            {
                Padding = new Thickness(0, 14),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Only call and email get availability bindings; share, edit and delete are not tied
            // to the contact data.
            var callIcon = CreateActionIcon("md-phone", NamedSize.Large, "CallCommand");
            BindAvailability(callIcon, "Target.PhoneNumber");
            actionsLayout.Children.Add(callIcon);

            var emailIcon = CreateActionIcon("md-mail", NamedSize.Large, "EmailCommand");
            BindAvailability(emailIcon, "Target.Email");
            actionsLayout.Children.Add(emailIcon);

            var shareIcon = CreateActionIcon("md-share", NamedSize.Large, "ShareCommand");
            actionsLayout.Children.Add(shareIcon);

            // Edit and delete use the smaller Medium size, and vertical FillAndExpand makes them
            // as tall as the row.
            var editIcon = CreateActionIcon("md-edit", NamedSize.Medium, "DetailCommand");
            editIcon.VerticalOptions = LayoutOptions.FillAndExpand;
            actionsLayout.Children.Add(editIcon);

            var deleteIcon = CreateActionIcon("md-delete", NamedSize.Medium, "DeleteCommand");
            deleteIcon.VerticalOptions = LayoutOptions.FillAndExpand;
            actionsLayout.Children.Add(deleteIcon);

            rootLayout.Children.Add(actionsLayout);
            return rootLayout;
        }

        /// <summary>
        /// Binds the label text to path through the cnvKeyValue converter and passes the translated
        /// captionKey as the parameter, so the converter receives both the value and its caption.
        /// </summary>
        private Label CreateContactLabel(string path, string captionKey)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(20, 0),
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.Black,
                FontFamily = (string)FindResource("Helvetica")
            };

            var caption = new TranslateExtension { Text = captionKey }.ProvideValue(null);
            label.SetBinding(Label.TextProperty, new Binding(path,
                converter: (IValueConverter)FindResource("cnvKeyValue"),
                converterParameter: caption));
            return label;
        }

        /// <summary>
        /// Binds the AiForms AddCommand effect to the command at commandPath, with the context's
        /// Target as the parameter. A tap therefore acts on the entry this view is bound to.
        /// </summary>
        private IconLabel CreateActionIcon(string icon, NamedSize size, string commandPath)
        {
            var iconLabel = new IconLabel
            {
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(size, typeof(IconLabel)),
                Text = icon,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            iconLabel.SetBinding(AddCommand.CommandProperty, commandPath);
            iconLabel.SetBinding(AddCommand.CommandParameterProperty, "Target");
            // Gray is the effect's feedback colour, and it is the same for every action icon.
            iconLabel.SetValue(AddCommand.EffectColorProperty, Color.Gray);
            return iconLabel;
        }

        // Disables and dims an action when the bound contact detail is missing.
        private void BindAvailability(View view, string path)
        {
            // Both bindings read the same path, so enabled state and dimming change together
            // whenever the value changes.
            view.SetBinding(VisualElement.IsEnabledProperty, new Binding(path,
                converter: (IValueConverter)FindResource("cnvNullToBool")));
            view.SetBinding(VisualElement.OpacityProperty, new Binding(path,
                converter: (IValueConverter)FindResource("cnvNullToDouble"),
                converterParameter: "!0.25"));
        }

        /// <summary>
        /// Looks up the key in the page's resources, then in the application's. It returns null
        /// when neither dictionary has the key, so the casts at the call sites then yield null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                // App.xaml's font names are OnPlatform<string>, which a cast to string can't unwrap.
                return value is OnPlatform<string> onPlatform ? (string)onPlatform : value;
            return null;
        }
    }
}
