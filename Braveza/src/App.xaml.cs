/*
 * Sets up the app by creating five repositories over one database file, loading every record from
 * each into static lists on AppData, and then showing a Dashboard inside a navigation page. The
 * static repositories are shared app-wide, and the order matters: the lists can only be loaded
 * once the repositories exist.
 */
using Braveza.Helpers;
using Braveza.Repositories;
using Braveza.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza
{
    public partial class App : Application
    {
        /// <summary>
        /// These five stay null until InitializeRepositories assigns them.
        /// </summary>
        public static FamilyRepository FamilyRepository { get; private set; }
        public static GuestRepository GuestRepository { get; private set; }
        public static EventRepository EventRepository { get; private set; }
        public static GiftRepository GiftRepository { get; private set; }
        public static InviteRepository InviteRepository { get; private set; }


        public App()
        {
            InitializeComponent();

            InitializeRepositories(AppData.DatabasePath);

            // Has to follow the previous step, since each list is filled by its repository's
            // GetAll.
            InitializeLists();

            SetMainPage();
        }

        /// <summary>
        /// Calling this again with another path replaces all five repositories, but the AppData
        /// lists stay as loaded until InitializeLists runs again.
        /// </summary>
        public static void InitializeRepositories(string dbPath)
        {
            FamilyRepository = new FamilyRepository(dbPath);
            GuestRepository = new GuestRepository(dbPath);
            EventRepository = new EventRepository(dbPath);
            GiftRepository = new GiftRepository(dbPath);
            InviteRepository = new InviteRepository(dbPath);
        }

        public static void InitializeLists()
        {
            AppData.Families = FamilyRepository.GetAll();
            AppData.Guests = GuestRepository.GetAll();
            AppData.Events = EventRepository.GetAll();
            AppData.Gifts = GiftRepository.GetAll();
            AppData.Invites = InviteRepository.GetAll();
        }

        public static void SetMainPage()
        {
            Current.MainPage = new NavigationPage(new Dashboard()) { IsVisible = false };
        }
    }
}
