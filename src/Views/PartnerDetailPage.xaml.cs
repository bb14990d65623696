/*
 * Detail page that rolls in from the bottom, hides the navigation bar, and shows a custom bar
 * above an element detail view, with brands and links hidden.
 */
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
	
	
	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/PartnerDetailPage.xaml")]
	public class PartnerDetailPage : global::FormsControls.Base.AnimationPage
	{
		
		public PartnerDetailPage ()
		{
			InitializeComponent ();
			On<iOS> ().SetUseSafeArea (true);
		}
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
			Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
		}
		
		/// <summary>
		/// A centered activity indicator floats over the page and ignores touches; it is visible
		/// and enabled while Loading is true.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			if (Xamarin.Forms.Internals.ResourceLoader.IsEnabled && Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery { AssemblyName = typeof(FENNORIX.Views.PartnerDetailPage).Assembly.GetName(), ResourcePath = "Views/PartnerDetailPage.xaml", Instance = this })) {
				__InitComponentRuntime();
				return;
			}
			if ((global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null) && (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(GetType()) != null)) {
				__InitComponentRuntime();
				return;
			}
			global::FormsControls.Base.RollPageAnimation __RollPageAnimation0;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__RollPageAnimation0 = new global::FormsControls.Base.RollPageAnimation(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 22, 10);
			global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension9;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension9 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 43, 25);
			global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension10;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension10 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 44, 25);
			global::Xamarin.Forms.ActivityIndicator __ActivityIndicator3;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ActivityIndicator3 = new global::Xamarin.Forms.ActivityIndicator(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 38, 18);
			global::AiForms.Effects.FloatingView __FloatingView1;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__FloatingView1 = new global::AiForms.Effects.FloatingView(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 33, 14);
			global::AiForms.Effects.FloatingLayout __FloatingLayout0;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__FloatingLayout0 = new global::AiForms.Effects.FloatingLayout(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 32, 10);
			global::Xamarin.Forms.RowDefinition __RowDefinition0;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__RowDefinition0 = new global::Xamarin.Forms.RowDefinition(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 55, 14);
			global::Xamarin.Forms.RowDefinition __RowDefinition1;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__RowDefinition1 = new global::Xamarin.Forms.RowDefinition(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 56, 14);
			global::FENNORIX.Controls.CustomNavigationBar __CustomNavigationBar0;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__CustomNavigationBar0 = new global::FENNORIX.Controls.CustomNavigationBar(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 59, 10);
			global::FENNORIX.Controls.ElementDetail __ElementDetail0;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__ElementDetail0 = new global::FENNORIX.Controls.ElementDetail(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 60, 10);
			global::Xamarin.Forms.Grid __Grid0;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__Grid0 = new global::Xamarin.Forms.Grid(), new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 49, 6);
			global::FENNORIX.Views.PartnerDetailPage __resourcesProvider = this;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__resourcesProvider, new global::System.Uri("Views/PartnerDetailPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 2, 2);
			global::Xamarin.Forms.Internals .INameScope __namescope = global::Xamarin.Forms.Internals .NameScope.GetNameScope (__resourcesProvider);
			if (__namescope == null)
				__namescope = new global::Xamarin.Forms.Internals .NameScope ();
			global::Xamarin.Forms.Internals .NameScope.SetNameScope (__resourcesProvider, __namescope);
			__resourcesProvider.SetValue (Prism.Mvvm.ViewModelLocator.AutowireViewModelProperty, new global::System.Nullable<bool> (true));
			__resourcesProvider.SetValue (global::Xamarin.Forms.NavigationPage.IconColorProperty, global::Xamarin.Forms.Color.Black);
			__resourcesProvider.SetValue (global::Xamarin.Forms.NavigationPage.HasNavigationBarProperty, false);
			__resourcesProvider.SetValue (global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.Black);
			__RollPageAnimation0.Duration = global::FormsControls.Base.AnimationDuration.Medium;
			__RollPageAnimation0.Subtype = global::FormsControls.Base.AnimationSubtype.FromBottom;
			__resourcesProvider.SetValue (global::FormsControls.Base.AnimationPage.PageAnimationProperty, __RollPageAnimation0);
			__FloatingView1.SetValue (global::AiForms.Effects.FloatingView.VerticalLayoutAlignmentProperty, global::Xamarin.Forms.LayoutAlignment.Center);
			__FloatingView1.SetValue (global::AiForms.Effects.FloatingView.HorizontalLayoutAlignmentProperty, global::Xamarin.Forms.LayoutAlignment.Center);
			__FloatingView1.SetValue (global::Xamarin.Forms.VisualElement.InputTransparentProperty, true);
			__ActivityIndicator3.SetValue (global::Xamarin.Forms.VisualElement.VisualProperty, new global::Xamarin.Forms.VisualTypeConverter ().ConvertFromInvariantString ("Material"));
			__ActivityIndicator3.SetValue (global::Xamarin.Forms.ActivityIndicator.IsRunningProperty, true);
			__ActivityIndicator3.SetValue (global::Xamarin.Forms.VisualElement.HeightRequestProperty, 50.0);
			__ActivityIndicator3.SetValue (global::Xamarin.Forms.VisualElement.WidthRequestProperty, 50.0);
			__BindingExtension9.Path = "Loading";
			global::Xamarin.Forms.BindingBase LoadingBinding9 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension9).ProvideValue(null);
			__ActivityIndicator3.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, LoadingBinding9);
			__BindingExtension10.Path = "Loading";
			global::Xamarin.Forms.BindingBase LoadingBinding10 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension10).ProvideValue(null);
			__ActivityIndicator3.SetBinding(global::Xamarin.Forms.VisualElement.IsEnabledProperty, LoadingBinding10);
			__FloatingView1.SetValue (global::Xamarin.Forms.ContentView.ContentProperty, __ActivityIndicator3);
			__FloatingLayout0.Add (__FloatingView1);
			__resourcesProvider.SetValue (global::AiForms.Effects.Floating.ContentProperty, __FloatingLayout0);
			__Grid0.SetValue (global::Xamarin.Forms.Grid.RowSpacingProperty, 0.0);
			__Grid0.SetValue (global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness (0.0));
			__Grid0.SetValue (global::Xamarin.Forms.VisualElement.BackgroundColorProperty, global::Xamarin.Forms.Color.White);
			__RowDefinition0.SetValue (global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter ().ConvertFromInvariantString ("Auto"));
			__Grid0.RowDefinitions.Add (__RowDefinition0);
			__RowDefinition1.SetValue (global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter ().ConvertFromInvariantString ("*"));
			__Grid0.RowDefinitions.Add (__RowDefinition1);
			__Grid0.Children.Add (__CustomNavigationBar0);
			__ElementDetail0.SetValue (global::Xamarin.Forms.Grid.RowProperty, 1);
			__ElementDetail0.SetValue (global::FENNORIX.Controls.ElementDetail.ShowBrandsProperty, false);
			__ElementDetail0.SetValue (global::FENNORIX.Controls.ElementDetail.ShowLinksProperty, false);
			__Grid0.Children.Add (__ElementDetail0);
			__resourcesProvider.SetValue (global::Xamarin.Forms.ContentPage.ContentProperty, __Grid0);
		}
		
		private void __InitComponentRuntime()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::FENNORIX.Views.PartnerDetailPage));
		}
	}
}
