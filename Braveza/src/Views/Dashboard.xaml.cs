/*
 * Code-behind for a master-detail dashboard whose side menu swaps the detail pane. The constructor
 * fills the bound menu collection with entries that each hold an already-built page. Tapping an
 * entry either shows an about alert or makes that page the detail, then hides the menu. On
 * appearing, a login page is pushed modally under the visibility and modal-stack checks below.
 */
using System;
using System.Collections.ObjectModel;
using Braveza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dashboard : MasterDetailPage
    {
        private ObservableCollection<DashboardMenuItem> _menuItems;
        public ObservableCollection<DashboardMenuItem> MenuItems
        {
            get
            {
                return _menuItems;
            }
            set
            {
                _menuItems = value;
                // Raising the change lets bindings refresh when the whole collection is replaced,
                // not just edited.
                OnPropertyChanged("MenuItems");
            }
        }

        public Dashboard()
        {
            InitializeComponent();

            // Every page is created here once, so repeated taps reuse the same instance and keep
            // its state.
            MenuItems =
                new ObservableCollection<DashboardMenuItem>(new[]
                {
                    new DashboardMenuItem { Id = 1, Title = "Events", TargetType = new Events()},
                    new DashboardMenuItem { Id = 2, Title = "Families",TargetType = new Families() },
                    new DashboardMenuItem { Id = 3, Title = "Guests",TargetType = new Guests() },
                    new DashboardMenuItem { Id = 4, Title = "Gifts", TargetType = new Gifts() },
                    new DashboardMenuItem { Id = 4, Title = "Invites", TargetType = new Invites() },
                    new DashboardMenuItem { Id = 4, Title = "About", TargetType =null }
                }); }
        private void ListViewMenuItemsOnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!(e.Item is DashboardMenuItem item))
                return;

            // About is matched by title because its entry has no page, so it must never reach the
            // else branch.
            if (item.Title == "About")
            {
                DisplayAlert("braveza", "This App provides you the facility to plan your event, guest list with their food preferences and count of total guests to organise it in a better and easy way. It also helps to keep count of your precious gifts after event. There is a braveza.db3 file will be saved on the root folder of device internal memory, you can save it to somewhere to keep your data always with you, organise more parties and keep all data at one place always with you!!", "happy!");
            }
            else
            {
                Title = item.TargetType.Title;
                Detail = item.TargetType;
            }
            IsPresented = false;

            // Clearing the selection lets the same entry be tapped again.
            ListViewMenuItems.SelectedItem = null;
        }

        private async void DashboardOnAppearing(object sender, EventArgs e)
        {
            // The empty-stack check stops a second login page being pushed while one is already
            // open.
            if (!Application.Current.MainPage.IsVisible && Navigation.ModalStack.Count == 0)
            {
                await Navigation.PushModalAsync(new Login());
            }

        }
    }
}
