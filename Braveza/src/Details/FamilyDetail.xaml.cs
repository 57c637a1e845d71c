/*
 * Edits one Family and returns it to the Families list page when saved. A valid save looks for
 * that list page, first directly on the navigation stack, then as the Detail of a Dashboard on the
 * stack. It adds the family there and pops back. A missing name instead shows an alert and
 * refocuses the family name entry.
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
	public partial class FamilyDetail : ContentPage
	{
        private Family _selectedFamily;
        public Family SelectedFamily
        {
            get { return _selectedFamily; }
            set
            {
                _selectedFamily = value;
                // Notifies bindings that SelectedFamily now refers to a different object.
                OnPropertyChanged(nameof(SelectedFamily));
            }
        }

        public FamilyDetail (Family family)
		{
			InitializeComponent ();
            SelectedFamily = family;
        }

        private async void SaveOnClicked(object sender, EventArgs e)
        {
            string message = IsValid();
            // An empty message from IsValid means the family passed validation.
            if (string.IsNullOrWhiteSpace(message))
            {
                var parentPage = Navigation.NavigationStack.FirstOrDefault(x => x is Families);
                if (parentPage == null)
                {
                    // FirstOrDefault returning null gives a null Dashboard here, which the ?.
                    // check below tolerates.
                    var parentDashboardPage = (Dashboard)Navigation.NavigationStack.FirstOrDefault(x => x is Dashboard);
                    if (parentDashboardPage?.Detail is Families)
                    {
                        parentPage = parentDashboardPage.Detail;
                    }
                }

                (parentPage as Families)?.AddToCollection(SelectedFamily);
                // The page closes even if no Families page was located, so the family is then not
                // added anywhere.
                await Navigation.PopAsync(true);
            }
            else
            {
                await DisplayAlert("braveza", message, "OK");
                // Returns the cursor to the name field so the user can correct the missing value.
                EntryFamilyName.Focus();
            }
        }

        private string IsValid()
        {
            // Only null or empty is rejected, so a name made of spaces is accepted.
            if (string.IsNullOrEmpty(SelectedFamily.FamilyName))
            {
                return "Please enter family name";
            }
            return string.Empty;
        }
    }
}
