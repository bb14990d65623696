/*
 * Builds the page's content at runtime by loading the XAML tied to its type into this instance.
 */
using FENNORIX.Misc;
using FENNORIX.Controls;
using Xamarin.Forms;
using FormsControls.Base;

namespace FENNORIX.Views
{
    public partial class EmployeesListPage : AnimationPage
    {
        private void __InitComponentRuntime()
        {
            // The XAML is looked up by the page type and applied to this existing object.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(EmployeesListPage));
        }
    }
}
