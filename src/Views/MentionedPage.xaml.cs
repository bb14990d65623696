/*
 * Content page that opts into iOS safe-area insets and reports each appearance to Google
 * Analytics; its title binds to Title on the view model that Prism auto-wires.
 */
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
	
	
	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views/MentionedPage.xaml")]
	public class MentionedPage : global::Xamarin.Forms.ContentPage
	{
		
		public MentionedPage ()
		{
			InitializeComponent ();
			On<iOS> ().SetUseSafeArea (true);
		}
		
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Uses the runtime type name, so a subclass would be reported under its own name.
			Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
		}
		
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			if (Xamarin.Forms.Internals.ResourceLoader.IsEnabled && Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(new Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery { AssemblyName = typeof(FENNORIX.Views.MentionedPage).Assembly.GetName(), ResourcePath = "Views/MentionedPage.xaml", Instance = this })) {
				__InitComponentRuntime();
				return;
			}
			if ((global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null) && (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(GetType()) != null)) {
				__InitComponentRuntime();
				return;
			}
			global::Xamarin.Forms.Xaml.BindingExtension __BindingExtension6;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__BindingExtension6 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Views/MentionedPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 7, 14);
			global::FENNORIX.Views.MentionedPage __resourcesProvider = this;
			global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__resourcesProvider, new global::System.Uri("Views/MentionedPage.xaml;assembly=FENNORIX", global::System.UriKind.RelativeOrAbsolute), 2, 2);
			global::Xamarin.Forms.Internals .INameScope __namescope = global::Xamarin.Forms.Internals .NameScope.GetNameScope (__resourcesProvider);
			if (__namescope == null)
				__namescope = new global::Xamarin.Forms.Internals .NameScope ();
			global::Xamarin.Forms.Internals .NameScope.SetNameScope (__resourcesProvider, __namescope);
			__resourcesProvider.SetValue (Prism.Mvvm.ViewModelLocator.AutowireViewModelProperty, new global::System.Nullable<bool> (true));
			__BindingExtension6.Path = "Title";
			global::Xamarin.Forms.BindingBase TitleBinding6 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)__BindingExtension6).ProvideValue(null);
			__resourcesProvider.SetBinding(global::Xamarin.Forms.Page.TitleProperty, TitleBinding6);
		}
		
		private void __InitComponentRuntime()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::FENNORIX.Views.MentionedPage));
		}
	}
}
