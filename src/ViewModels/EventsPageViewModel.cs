/*
 * Loads the event list from the server once per view-model instance and exposes the events that
 * have not yet ended, plus one featured event. OnNavigatingTo only switches on the busy state
 * early, and OnNavigatedTo does the fetch; both skip their work once UpcomingEvents is set, so
 * coming back to the page reuses the list already loaded. On a failed request the user sees an
 * alert and is sent back to the previous page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENNORIX.Helpers;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using FENNORIX.Localizations;

namespace FENNORIX.ViewModels
{
    public class EventsPageViewModel : ViewModelBase
    {
        private IEnumerable<Commandable<Event>> _upcomingEvents;

        public IEnumerable<Commandable<Event>> UpcomingEvents
        {
            get => _upcomingEvents;
            set => SetProperty(ref _upcomingEvents, value);
        }
        
        private Commandable<Event> _featuredEvent;

        public Commandable<Event> FeaturedEvent
        {
            get => _featuredEvent;
            set => SetProperty(ref _featuredEvent, value);
        }

        public EventsPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.events.ToUpper();
        }
        
        /// <summary>
        /// Opens the event's Url outside the app through Xamarin.Forms.
        /// </summary>
        private void ItemSelectedAction(Event selectedEvent)
        {
            Device.OpenUri(new Uri(selectedEvent.Url));
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Loading is raised only on the first visit, before the fetch starts.
            if (UpcomingEvents != null) return;
            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (UpcomingEvents != null) return;
            Loading = true;
            var serverResponse = await ServerManager.GetEventsListAsync();
            if (serverResponse.Status == ServerStatus.OK)
            {
                // Keeps only events whose EndTime is later than the device's local time; for
                // example, of events ending yesterday and tomorrow only tomorrow's remains. ToList
                // is needed because ConvertAll is a List method.
                UpcomingEvents = serverResponse.Response
                    .Where(e => e.EndTime > DateTime.Now)
                    .ToList()
                    .ConvertAll(s => new Commandable<Event>(s, ItemSelectedAction));
                FeaturedEvent = UpcomingEvents.FirstOrDefault();
                // If every event has already ended, the first raw item becomes featured even
                // though it is not in UpcomingEvents; for example, three past events give an empty
                // list and Response[0] as featured.
                if (FeaturedEvent == null && serverResponse.Response.Count > 0)
                {
                    FeaturedEvent = new Commandable<Event>(serverResponse.Response[0], ItemSelectedAction);
                }
            }
            else
            {
                await DialogService.DisplayAlertAsync
                (
                    AppResources.error,
                    AppResources.genericNetworkError,
                    AppResources.popupDismiss
                );
                await NavigationService.GoBackAsync();
            }
            // Reached after both branches, so the busy state also clears after navigating back.
            Loading = false;
        }
    }
}
