/*
 * Edits one Event and, on save, hands it to the Events list page before closing itself. A valid
 * save looks for that list page, first directly on the navigation stack, then as the Detail of a
 * Dashboard on the stack. It adds the event there and pops back. An invalid save shows the
 * validation message and returns focus to the name entry.
 */
using Braveza.Models;
using Braveza.Views;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetail : ContentPage
    {
        private Event _selectedEvent;
        public Event SelectedEvent
        {
            get { return _selectedEvent; }
            set
            {
                _selectedEvent = value;
                // Raises change notification so anything bound to SelectedEvent picks up the newly
                // assigned object.
                OnPropertyChanged(nameof(SelectedEvent));
            }
        }

        public EventDetail(Event eventObject)
        {
            InitializeComponent();
            SelectedEvent = eventObject;
        }

        private async void SaveOnClicked(object sender, EventArgs e)
        {
            string message = IsValid();
            // IsValid returns an empty string on success, so any non-blank text means the event
            // was rejected.
            if (string.IsNullOrWhiteSpace(message))
            {
                var parentPage = Navigation.NavigationStack.FirstOrDefault(x => x is Events);
                if (parentPage == null)
                {
                    // If no Dashboard is on the stack the cast yields null, and the
                    // null-conditional check below skips it.
                    var parentDashboardPage = (Dashboard)Navigation.NavigationStack.FirstOrDefault(x => x is Dashboard);
                    if (parentDashboardPage?.Detail is Events)
                    {
                        parentPage = parentDashboardPage.Detail;
                    }
                }

                (parentPage as Events)?.AddToCollection(SelectedEvent);
                // Pops even when no Events page was found, in which case the event is not added to
                // any collection.
                await Navigation.PopAsync(true);
            }
            else
            {
                await DisplayAlert("Braveza", message, "OK");
                EntryEventName.Focus();
            }
        }

        private string IsValid()
        {
            // IsNullOrEmpty lets a whitespace-only name such as "  " pass as valid.
            if (string.IsNullOrEmpty(SelectedEvent.EventName))
            {
                return "Please enter event name";
            }
            return string.Empty;
        }
    }
}
