/*
 * Keeps the view model's selected showroom scrolled into view. The constructor reads the view
 * model from the XAML binding context and, only if one is found, listens for selection and
 * scroll-height changes; both trigger Recenter, which locates the flex child bound to the selected
 * showroom by Id and scrolls to it on the main thread without animation.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using FENNORIX.ViewModels;
using FormsControls.Base;
using FENNORIX.Misc;
using FENNORIX.Model;
using Plugin.GoogleAnalytics;

namespace FENNORIX.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ShowroomsListPage : AnimationPage {
		ShowroomsListPageViewModel myViewModel;

		public ShowroomsListPage() {

			InitializeComponent();

			this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

			myViewModel = BindingContext as ShowroomsListPageViewModel;

			if(myViewModel != null) {
				myViewModel.PropertyChanged += MyViewModel_PropertyChanged;

				scroll.PropertyChanged += Scroll_PropertyChanged;
			}

		}

		private void Scroll_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			
			// A resize can move the selected item out of view, so it is shown again.
			if(e.PropertyName == "Height") { 

				Recenter();
			}
		}

		void MyViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {

			if(e.PropertyName == "SelectedShowroom") {
				Recenter();
			}
		}

		void Recenter() {

			if(myViewModel.SelectedShowroom == null) {

				return;
			}

			var target = flex.Children.Where((v) => {

				var showroomCommandable = v.BindingContext as Commandable<Showroom>;

				return showroomCommandable.Target.Id == myViewModel.SelectedShowroom.Id;

			}).FirstOrDefault();

			// No child matches when the selected showroom is not among the displayed items, so
			// nothing scrolls.
			if(target == null) {

				return;
			}

			Device.BeginInvokeOnMainThread(async () => {

				try {

					await scroll.ScrollToAsync(target, ScrollToPosition.MakeVisible, false);

				} catch {
					
				}
			});
			
		}

		protected override void OnAppearing() {
			base.OnAppearing();

			GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
		}
	}
}
