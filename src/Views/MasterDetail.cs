/*
 * Loads this master-detail page's layout from its XAML when called at runtime.
 */
namespace FENNORIX.Views
{
	
	
	public partial class MasterDetail : global::Xamarin.Forms.MasterDetailPage
	{
		
		private void __InitComponentRuntime()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::FENNORIX.Views.MasterDetail));
		}
	}
}
