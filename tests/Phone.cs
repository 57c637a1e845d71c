/*
 * Runs the app in-process through the Android head and exposes user actions as chainable methods.
 * Each instance uses a storage folder, new unless one is passed in. Before starting MainActivity
 * on that folder, it clears the queued prompt answers and captures console output. Lookups search
 * Top, which is the last modal page or else the navigation's current page, and require exactly one
 * matching element, so a missing or ambiguous control fails the test. Helpers such as SignUp,
 * AddEvent and AddGuest are built from Type, Choose, Click, Toolbar and Menu.
 */
using System;
using System.IO;
using System.Linq;
using Braveza.Droid;
using Braveza.Helpers;
using Braveza.Views;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Braveza.Tests
{
    /// <summary>
    /// Starts the app through the Android head on a storage folder, and acts on it as a user would.
    /// </summary>
    public class Phone
    {
        /// <summary>
        /// Collects everything the app writes to Console once the constructor redirects it; Alerted
        /// searches this text.
        /// </summary>
        private readonly StringWriter _output = new StringWriter();

        public string Folder { get; }

        /// <summary>
        /// Passing an existing Folder restarts the app on saved data; leaving it out starts with
        /// empty storage.
        /// </summary>
        public Phone(string folder = null)
        {
            Folder = folder ?? Directory.CreateTempSubdirectory().FullName;
            // Answers left over from an earlier Phone are dropped so they cannot answer this run's
            // prompts.
            FormsAppCompatActivity.Answers.Clear();
            // Console is process-wide, so only the latest Phone's writer receives output.
            Console.SetOut(_output);
            new MainActivity().OnCreate(Folder);
        }

        /// <summary>
        /// What the app printed: the pages shown and the alerts with their answers.
        /// </summary>
        public string Output => _output.ToString();

        public NavigationPage Main => (NavigationPage)Application.Current.MainPage;
        public Dashboard Dashboard => (Dashboard)Main.RootPage;
        /// <summary>
        /// Modal pages come first because they cover the current page.
        /// </summary>
        public Page Top => Main.Navigation.ModalStack.LastOrDefault() ?? Main.CurrentPage;

        public Phone SignUp()
        {
            return Type("username", "anna").Type("password", "pw").Type("confirm password", "pw").Click("create account");
        }

        public Phone LogOn(string password = "pw")
        {
            return Type("username", "anna").Type("password", password).Click("logon");
        }

        public Phone AddEvent(string name, DateTime date)
        {
            // The Add item belongs to the page that Menu returns, so that page is passed in rather
            // than relying on Top.
            Toolbar("Add", Menu("Events")).Type("Event Name", name);
            // The event detail page holds a single DatePicker.
            Find<DatePicker>(x => true).Date = date;
            return Toolbar("Save");
        }

        public Phone AddFamily(string name)
        {
            return Toolbar("Add", Menu("Families")).Type("Family Name", name).Toolbar("Save");
        }

        public Phone AddGuest(string first, string last, string food, string alchohol)
        {
            Toolbar("Add", Menu("Guests")).Type("First Name", first).Type("Last Name", last).Choose("Gender", "Male");
            // The family is picked by last name, so a family with that name must already exist.
            return Choose("Family", last).Choose("Food Preference", food).Choose("Alchohol", alchohol).Toolbar("Save");
        }

        public Phone Answer(params string[] buttons)
        {
            foreach (var button in buttons)
            {
                // Answers are taken first in, first out, so queue them in the order the prompts
                // appear.
                FormsAppCompatActivity.Answers.Enqueue(button);
            }
            return this;
        }

        public T Find<T>(Func<T, bool> match, Element root = null) where T : Element
        {
            // Single throws when no element or more than one element matches.
            return (root ?? Top).Descendants().OfType<T>().Single(match);
        }

        public Phone Type(string placeholder, string text)
        {
            Find<Entry>(x => x.Placeholder == placeholder).Text = text;
            return this;
        }

        public Phone Choose(string title, string shown)
        {
            var picker = Find<Picker>(x => x.Title == title);
            // Converts the shown text to its index; the text must appear exactly once among the
            // picker's items.
            picker.SelectedIndex = Enumerable.Range(0, picker.Items.Count).Single(i => picker.Items[i] == shown);
            return this;
        }

        public Phone Click(string text)
        {
            ((IButtonController)Find<Button>(x => x.Text == text)).SendClicked();
            return this;
        }

        public Phone Toolbar(string text, Page page = null)
        {
            ((IMenuItemController)(page ?? Top).ToolbarItems.Single(x => x.Text == text)).Activate();
            return this;
        }

        public Page Menu(string title)
        {
            var list = Find<ListView>(x => true, Dashboard.Master);
            // Taps the master-list row at the menu item's index, then returns whatever page the
            // Dashboard shows as Detail.
            list.NotifyRowTapped(Dashboard.MenuItems.IndexOf(Dashboard.MenuItems.Single(x => x.Title == title)), null);
            return Dashboard.Detail;
        }

        public Phone AddGift(string description, string type, string family)
        {
            return Toolbar("Add").Type("Description", description).Choose("Type", type).Choose("Family", family).Toolbar("Save");
        }

        public Phone AddInvite(string guest, string eventName)
        {
            return Toolbar("Add").Choose("Guest", guest).Choose("Event", eventName).Toolbar("Save");
        }

        /// <summary>
        /// Opens the page that a swipe label of an event's row on the Events page opens.
        /// </summary>
        public T OpenFromEvent<T>(string eventName, string label) where T : Page
        {
            // Returns navigation to the Dashboard root before opening Events from the menu.
            Main.PopToRootAsync();
            Swipe(Menu("Events").FindByName<RadListView>("ListViewEvents"), AppData.Events.Single(x => x.EventName == eventName), label);
            return (T)Top;
        }

        /// <summary>
        /// Taps a label of the swipe content that the list view shows beside a row.
        /// </summary>
        public void Swipe(RadListView list, object row, string label)
        {
            // Builds a fresh copy of the swipe template bound to the row, rather than using a
            // rendered copy, so the tapped label acts on that row.
            var content = (View)list.ItemSwipeContentTemplate.CreateContent();
            content.BindingContext = row;
            Tap(Find<Label>(x => x.Text == label, content));
        }

        public void Tap(View target)
        {
            ((TapGestureRecognizer)target.GestureRecognizers.Single()).SendTapped(target);
        }

        public static string[] Headers(RadListView list)
        {
            // A null key gives a null entry.
            return list.ShownGroups.Select(x => x.Key?.ToString()).ToArray();
        }

        public static string Count(Page page)
        {
            return page.FindByName<Label>("LabelCount").Text;
        }

        public void Alerted(string text)
        {
            // Passes when the text occurs anywhere in the captured output, including output from
            // earlier steps of the same Phone.
            Assert.Contains(text, Output);
        }
    }
}
