/*
 * Builds, entirely in code, a tappable card for one event, with bindings that read Command and
 * Target from the card's binding context. CreateCard lays out a two-column grid. The left column
 * holds a bordered date badge showing month and day, and the right column holds the name, full
 * date and location. Fonts and the date converter come from application resources through
 * FindResource, and padding goes through ScaledThickness.
 */
using FormsControls.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FENNORIX.ViewModels;
using FENNORIX.Misc;
using AiForms.Effects;

namespace FENNORIX.Views
{
	public partial class EventsPage : AnimationPage
	{
		private sealed partial class EventTemplate
		{
			internal object CreateCard()
			{
				var card = new ContentView();
				// Through the AddCommand effect, tapping the card runs the bound Command with the
				// bound Target as its parameter.
				card.SetBinding(AddCommand.CommandProperty, "Command");
				card.SetBinding(AddCommand.CommandParameterProperty, "Target");
				card.SetValue(AddCommand.EffectColorProperty, Color.Gray);
				card.Padding = new Thickness(0);

				var grid = new Grid { ColumnSpacing = 16 };
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The fixed 60-unit column holds the date badge, and the star column gives the
				// details all remaining width, so long text truncates instead of widening the
				// card.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var dateBadge = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Spacing = 0,
					Padding = ScaledThickness(2)
				};
				Grid.SetRow(dateBadge, 0);
				Grid.SetColumn(dateBadge, 0);
				dateBadge.SetValue(Border.ColorProperty, Color.Black);
				dateBadge.SetValue(Border.WidthProperty, (double?)1d);
				dateBadge.SetValue(Border.RadiusProperty, 10d);

				// The month label sits at the bottom of its space and the day label at the top of
				// its space, and both use negative bottom margins, so the two lines close up in
				// the middle of the badge.
				var monthLabel = new Label
				{
					FontFamily = FindResource("AvenirLight") as string,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					TextColor = Color.FromRgb(212, 212, 212),
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.EndAndExpand,
					Margin = new Thickness(0, 0, 0, -6)
				};
				// One converter formats StartTime three ways, chosen only by the converter
				// parameter; if the resource is missing, the cast gives null and the binding shows
				// the raw value.
				monthLabel.SetBinding(Label.TextProperty, new Binding("Target.StartTime", converter: FindResource("cnvDateString") as IValueConverter, converterParameter: "!MMM"));
				dateBadge.Children.Add(monthLabel);

				var dayLabel = new Label
				{
					FontFamily = FindResource("AvenirBlack") as string,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					TextColor = Color.Black,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Start,
					VerticalOptions = LayoutOptions.StartAndExpand,
					Margin = new Thickness(0, 0, 0, -4)
				};
				dayLabel.SetBinding(Label.TextProperty, new Binding("Target.StartTime", converter: FindResource("cnvDateString") as IValueConverter, converterParameter: "dd"));
				dateBadge.Children.Add(dayLabel);

				grid.Children.Add(dateBadge);

				var details = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Spacing = 0,
					Padding = ScaledThickness(2)
				};
				Grid.SetRow(details, 0);
				Grid.SetColumn(details, 1);

				var nameLabel = new Label
				{
					FontFamily = FindResource("AvenirBlack") as string,
					FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
					TextColor = Color.Black,
					Margin = new Thickness(0, 0, 0, -4),
					LineBreakMode = LineBreakMode.TailTruncation
				};
				nameLabel.SetBinding(Label.TextProperty, "Target.Name");
				details.Children.Add(nameLabel);

				var dateLabel = new Label
				{
					FontFamily = FindResource("AvenirLight") as string,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					TextColor = Color.Black,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				dateLabel.SetBinding(Label.TextProperty, new Binding("Target.StartTime", converter: FindResource("cnvDateString") as IValueConverter, converterParameter: "dd MMMM yyyy"));
				details.Children.Add(dateLabel);

				var locationLabel = new Label
				{
					FontFamily = FindResource("AvenirLight") as string,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					TextColor = Color.Black,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				locationLabel.SetBinding(Label.TextProperty, "Target.Place.LocationString");
				details.Children.Add(locationLabel);

				grid.Children.Add(details);

				card.Content = grid;
				// The card is returned as object, so callers must cast it to use it as a view.
				return card;
			}

			/// <summary>
			/// Wraps a uniform thickness in the extension and evaluates it at once, so padding set
			/// in code goes through the same scaling.
			/// </summary>
			private static Thickness ScaledThickness(double value)
			{
				var extension = new ScaledThicknessExtension { Thickness = new Thickness(value) };
				// The extension is evaluated in code with no service provider, so it must not need
				// one.
				return extension.ProvideValue(null);
			}

			private static object FindResource(string key)
			{
				object value = null;
				// The value stays null when there is no current application, no resource
				// dictionary or no such key; callers' `as` casts then yield null, leaving the
				// default font or no converter.
				Application.Current?.Resources?.TryGetValue(key, out value);
				return value;
			}
		}
	}
}
