/*
 * Shows one guest for editing, with the family list from AppData for selection, and adds the guest
 * to the guest list on save. Both properties raise change notifications so that bindings on the
 * page update. Saving first runs the validation. If it passes, the code looks for a Guests page,
 * adds the guest to it, and goes back. If it fails, the code shows the collected messages.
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
	public partial class GuestDetail : ContentPage
	{
        private List<Family> _families;
        private Guest _selectedGuest;

        public List<Family> Families
        {
            get
            {
                return _families;
            }
            set
            {
                _families = value;
                OnPropertyChanged(nameof(Families));
            }
        }

        public Guest SelectedGuest
        {
            get
            {
                return _selectedGuest;
            }
            set
            {
                _selectedGuest = value;
                OnPropertyChanged(nameof(SelectedGuest));
            }
        }

        public GuestDetail(Guest guest)
		{
			InitializeComponent();

		    Families = AppData.Families;
		    SelectedGuest = guest;
        }

	    private async void SaveOnClicked(object sender, EventArgs e)
	    {
	        var message = IsValid();

            // An empty message means that every check in IsValid passed.
            if (string.IsNullOrWhiteSpace(message))
            {
                // A Guests page may sit directly on the navigation stack or be the Detail of a
                // Dashboard, so the code searches both places. If neither holds one, the guest is
                // not added, but the page still closes.
                var guestPage = Navigation.NavigationStack.FirstOrDefault(x => x is Guests);
                if (guestPage == null)
                {
                    var dashboard = (Dashboard)Navigation.NavigationStack.FirstOrDefault(x => x is Dashboard);
                    if (dashboard?.Detail is Guests)
                    {
                        guestPage = dashboard.Detail;
                    }
                }
                ((Guests) guestPage)?.AddToCollection(SelectedGuest);
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("braveza", message, "OK");
                // Focus goes back to the first name entry whatever field failed.
                EntryFirstName.Focus();
            }
        }

        /// <summary>
        /// Each missing field appends one line. A guest with no first name and no gender gives two
        /// lines, and a complete guest gives an empty string. A whitespace-only first name passes
        /// this check.
        /// </summary>
        private string IsValid()
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(SelectedGuest.FirstName))
            {
                sb.AppendLine("Please enter first name");
            }

            if (string.IsNullOrEmpty(SelectedGuest.Gender))
            {
                sb.AppendLine("Please select gender");
            }

            if (SelectedGuest.Family == null)
            {
                sb.AppendLine("Please select family");
            }

            if (SelectedGuest.FoodPrederence == null)
            {
                sb.AppendLine("Please select food preference");
            }

            if (SelectedGuest.Alchohol == null)
            {
                sb.AppendLine("Please select alchohol");
            }

            return sb.ToString();
        }
    }
}
