/*
 * Edits one Invite: the page offers every guest and event from AppData as choices and binds them
 * to SelectedInvite. Save checks that a guest and an event are chosen, then hands the invite to
 * the Invites page and pops back. The Invites page is looked for on the navigation stack, else as
 * the Dashboard's Detail. When a choice is missing, Save instead lists the missing choices in an
 * alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Braveza.Helpers;
using Braveza.Models;
using Braveza.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InviteDetail : ContentPage
    {
        private List<Guest> _guests;
        private List<Event> _events;
        private Invite _selectedInvite;

        public List<Guest> Guests
        {
            get => _guests;
            set
            {
                _guests = value;
                // Raises PropertyChanged under this property's own name, so bindings on the page
                // pick up a new list; the other two setters do the same.
                OnPropertyChanged();
            }
        }
        public List<Event> Events
        {
            get => _events;
            set
            {
                _events = value;
                OnPropertyChanged();
            }
        }
        public Invite SelectedInvite
        {
            get => _selectedInvite;
            set
            {
                _selectedInvite = value;
                OnPropertyChanged();
            }
        }

        public InviteDetail(Invite invite)
        {
            InitializeComponent();
            Guests = AppData.Guests;
            Events = AppData.Events;
            SelectedInvite = invite;
        }

        private async void SaveOnClicked(object sender, EventArgs e)
        {
            // An empty string means valid; with neither a guest nor an event chosen, the message
            // has two lines, one per missing choice.
            var message = IsValid();
            if (string.IsNullOrWhiteSpace(message))
            {
                // The Invites page is on the navigation stack or is the Dashboard's Detail.
                var invitesPage = Navigation.NavigationStack.FirstOrDefault(x => x is Invites);
                // When neither place holds an Invites page, nothing is added, but the page still
                // pops.
                if (invitesPage == null)
                {
                    var dashboard = (Dashboard)Navigation.NavigationStack.FirstOrDefault(x => x is Dashboard);
                    if (dashboard?.Detail is Invites)
                    {
                        invitesPage = dashboard.Detail;
                    }
                }

                ((Invites)invitesPage)?.AddToCollection(SelectedInvite);
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("braveza", message, "OK");
            }
        }

        /// <summary>
        /// The Invites page groups on the guest's family and the repository needs the event, so
        /// both must be chosen.
        /// </summary>
        private string IsValid()
        {
            var message = new StringBuilder();

            if (SelectedInvite.Guest == null)
            {
                message.AppendLine("Please select guest");
            }

            if (SelectedInvite.Event == null)
            {
                message.AppendLine("Please select event");
            }
            // With the event chosen and no guest, this returns "Please select guest" followed by a
            // line break.
            return message.ToString();
        }
    }
}
