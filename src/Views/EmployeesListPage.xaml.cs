/*
 * Builds the employee list screen in code: a custom navigation bar, a collapsible search bar, a
 * scrolling list and a no-results label, with a floating loading spinner and a round add button
 * laid over them. Each dynamic part binds by name to the autowired view model: Loading drives the
 * spinner and content opacity, ShowFilter expands the search bar, AvailableEmployees fills the
 * list, and AddEmployee is the add command.
 */
using System.Timers;
using FENNORIX.Controls;
using FENNORIX.Misc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeesListPage : FormsControls.Base.AnimationPage
    {
        public EmployeesListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The overlays are attached through the Floating effect's content property rather than
        /// added to the grid, which becomes the page content last.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Prism.Mvvm.ViewModelLocator.AutowireViewModelProperty, true);
            NavigationPage.SetIconColor(this, Color.Black);
            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = Color.Black;
            PageAnimation = new FormsControls.Base.SlidePageAnimation
            {
                Duration = FormsControls.Base.AnimationDuration.Medium,
                Subtype = FormsControls.Base.AnimationSubtype.FromRight
            };

            var loadingIndicator = new ActivityIndicator
            {
                Visual = VisualMarker.Material,
                IsRunning = true,
                HeightRequest = 50d,
                WidthRequest = 50d
            };
            loadingIndicator.SetBinding(IsVisibleProperty, new Binding("Loading"));
            loadingIndicator.SetBinding(IsEnabledProperty, new Binding("Loading"));

            var loadingView = new AiForms.Effects.FloatingView
            {
                VerticalLayoutAlignment = LayoutAlignment.Center,
                HorizontalLayoutAlignment = LayoutAlignment.Center,
                InputTransparent = true,
                Content = loadingIndicator
            };

            var addButton = new Plugin.Iconize.IconButton
            {
                Text = "md-add",
                BackgroundColor = Color.White,
                Visual = VisualMarker.Material,
                BorderRadius = 28,
                WidthRequest = 56d,
                HeightRequest = 56d,
                FontSize = 32d,
                TextColor = Color.Black,
                Padding = new Thickness(0d),
                BorderColor = Color.Black,
                BorderWidth = 1d
            };
            addButton.SetBinding(Button.CommandProperty, new Binding("AddEmployee"));

            var addButtonView = new AiForms.Effects.FloatingView
            {
                VerticalLayoutAlignment = LayoutAlignment.End,
                HorizontalLayoutAlignment = LayoutAlignment.End,
                OffsetX = -25,
                OffsetY = -40,
                Content = addButton
            };

            var floatingLayout = new AiForms.Effects.FloatingLayout();
            floatingLayout.Add(loadingView);
            floatingLayout.Add(addButtonView);
            SetValue(AiForms.Effects.Floating.ContentProperty, floatingLayout);

            var mainGrid = new Grid
            {
                RowSpacing = 0d,
                Padding = new Thickness(0d),
                BackgroundColor = Color.White
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            mainGrid.Children.Add(new CustomNavigationBar { ShowSearchButton = true });

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0d),
                Spacing = 0d,
                BackgroundColor = Color.White
            };
            Grid.SetRow(contentStack, 1);
            contentStack.SetBinding(OpacityProperty, new Binding("Loading",
                converter: (IValueConverter)Application.Current.Resources["cnvBoolDouble"]));

            var filterView = new Expandable.ExpandableView
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(0d, 0d),
                Spacing = 0d,
                CollapseAnimationLength = 160u,
                ExpandAnimationLength = 160u,
                IsTouchToExpandEnabled = false,
                PrimaryView = new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 0d
                },
                SecondaryViewTemplate = new DataTemplate(CreateFilterView)
            };
            filterView.SetBinding(Expandable.ExpandableView.IsExpandedProperty, new Binding("ShowFilter"));
            contentStack.Children.Add(filterView);

            var employeesScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0d, 0d, 0d, 80d)
            };
            employeesScroll.SetBinding(IsVisibleProperty, new Binding("AvailableEmployees",
                converter: (IValueConverter)Application.Current.Resources["cnvNullToBool"]));

            var employeesStack = new StackLayout
            {
                Padding = new Thickness(0d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0d,
                Orientation = StackOrientation.Vertical
            };
            employeesStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("AvailableEmployees"));
            BindableLayout.SetItemTemplate(employeesStack, new DataTemplate(CreateEmployeeView));
            employeesScroll.Content = employeesStack;
            contentStack.Children.Add(employeesScroll);

            var noResultsLabel = new Label
            {
                Margin = new Thickness(20d),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)Application.Current.Resources["grayColor"],
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 100d,
                Text = (string)new TranslateExtension { Text = "noResults" }.ProvideValue(null),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontFamily = (string)FindResource("Helvetica")
            };
            noResultsLabel.SetBinding(IsVisibleProperty, new Binding("AvailableEmployees",
                converter: (IValueConverter)Application.Current.Resources["cnvNullToBool"],
                converterParameter: "a"));
            noResultsLabel.SetBinding(OpacityProperty, new Binding("Loading",
                converter: (IValueConverter)Application.Current.Resources["cnvBoolDouble"],
                converterParameter: "0"));
            contentStack.Children.Add(noResultsLabel);

            mainGrid.Children.Add(contentStack);
            Content = mainGrid;
        }

        /// <summary>
        /// The black search bar of the filter, as EmployeesListPage.xaml lays it out.
        /// </summary>
        private object CreateFilterView()
        {
            var bar = new StackLayout
            {
                BackgroundColor = Color.Black,
                Padding = new Thickness(20, 0, 20, 5).Scale(),
                Spacing = 10,
                Orientation = StackOrientation.Horizontal
            };
            bar.Children.Add(new FFImageLoading.Forms.CachedImage
            {
                Source = "ic_search_md",
                HeightRequest = 28,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center
            });

            var entry = new WhiteCursorEntry
            {
                TextColor = Color.White,
                PlaceholderColor = Color.FromHex("#D6D6D6"),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                BackgroundColor = Color.Black,
                FontFamily = (string)FindResource("Helvetica"),
                Placeholder = (string)new TranslateExtension { Text = "searchEmployeePlaceholder" }.ProvideValue(null),
                VerticalOptions = LayoutOptions.Center
            };
            entry.SetValue(AiForms.Effects.AlterColor.OnProperty, true);
            entry.SetValue(AiForms.Effects.AlterColor.AccentProperty, Color.Black);
            // TwoWay, so typed text reaches FilterText and changes to FilterText show in the
            // entry.
            entry.SetBinding(Entry.TextProperty, new Binding("FilterText", BindingMode.TwoWay));
            bar.Children.Add(entry);
            return bar;
        }
    }
}
