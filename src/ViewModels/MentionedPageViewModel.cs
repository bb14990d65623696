/*
 * Sets the page title to the upper-cased localized mentioned string; all other behaviour comes
 * from ViewModelBase.
 */
using System;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Model.Support;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace FENNORIX.ViewModels
{
	public class MentionedPageViewModel : ViewModelBase
	{
		public MentionedPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
		{
			Title = AppResources.mentioned.ToUpper();
		}
	}
}
