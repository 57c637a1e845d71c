/*
 * Drives the app end to end through Phone, with one test per feature: account creation and logon,
 * fingerprint logon, the dashboard menu, and the events, families, guests, gifts and invites
 * pages. Each test starts a Phone on a new storage folder. It then acts through entries, pickers,
 * toolbar items and swipe labels, and checks pages, group headers and count labels. Persistence is
 * checked by building a second Phone on the same Folder, which restarts the app, so the asserts
 * after it read what the first run saved. Alerts are checked by searching the captured console
 * output.
 */
using System;
using System.IO;
using System.Linq;
using Braveza.Details;
using Braveza.Helpers;
using Braveza.Models;
using Braveza.Views;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xunit;

namespace Braveza.Tests
{
    /// <summary>
    /// One test a job, each starting the app through the Android head as a user would.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Account()
        {
            var phone = new Phone();
            Assert.IsType<Login>(phone.Top);
            // Clicking with every field empty must be refused before any password check.
            phone.Click("create account");
            phone.Alerted("Please enter username");
            // A mismatched confirmation is refused next.
            phone.Type("username", "anna").Type("password", "pw").Type("confirm password", "other").Click("create account");
            phone.Alerted("Password not matching");
            // Only the confirmation changes; the username and password typed in the previous step
            // stay in place.
            phone.Type("confirm password", "pw").Click("create account");
            Assert.IsType<Dashboard>(phone.Top);
            // The Dashboard sits at the root of the NavigationPage that became MainPage.
            Assert.True(phone.Main.IsVisible);

            // Restarting on the same Folder shows the account was saved, and a wrong password
            // keeps the Login page up.
            phone = new Phone(phone.Folder).LogOn("wrong");
            phone.Alerted("Incorrect username or password");
            Assert.IsType<Login>(phone.Top);
            phone.LogOn();
            Assert.IsType<Dashboard>(phone.Top);
        }

        [Fact]
        public void Fingerprint()
        {
            try
            {
                // FINGERPRINT sets what the device reader reports. The answer that picks
                // fingerprint logon is queued before SignUp so it is ready when the app asks.
                Environment.SetEnvironmentVariable("FINGERPRINT", "match");
                var phone = new Phone().Answer("User Fingerprint Logon").SignUp();
                phone.Alerted("You have fingerprint setup on your device.");
                // With a matching reading, a restart goes straight to the Dashboard and skips
                // Login.
                Assert.IsType<Dashboard>(new Phone(phone.Folder).Top);

                Environment.SetEnvironmentVariable("FINGERPRINT", "nomatch");
                // A failed reading leaves the user on Login.
                Assert.IsType<Login>(new Phone(phone.Folder).Top);
            }
            finally
            {
                // This runs in finally, so a failed assert does not leave the variable set for
                // phones started later in the process.
                Environment.SetEnvironmentVariable("FINGERPRINT", null);
            }
        }

        [Fact]
        public void DashboardMenu()
        {
            var phone = new Phone().SignUp();
            // Each menu title must open a detail page of the matching type, and both that page's
            // title and the Dashboard's title must equal the menu text.
            foreach (var (title, type) in new[] { ("Families", typeof(Families)), ("Guests", typeof(Guests)), ("Gifts", typeof(Gifts)), ("Invites", typeof(Invites)), ("Events", typeof(Events)) })
            {
                var page = phone.Menu(title);
                Assert.IsType(type, page);
                Assert.Equal(title, page.Title);
                Assert.Equal(title, phone.Dashboard.Title);
            }
            // About opens no page; it shows an alert instead.
            phone.Menu("About");
            phone.Alerted("This App provides you the facility to plan your event");
        }

        [Fact]
        public void Events()
        {
            var phone = new Phone().SignUp();
            // The empty name is refused with an alert and the detail page stays open. The next
            // line therefore fills the name on that page and saves it with the date already set to
            // 1 March 2026.
            phone.AddEvent("", new DateTime(2026, 3, 1));
            phone.Alerted("Please enter event name");
            phone.Type("Event Name", "Engagement").Toolbar("Save");
            phone.AddEvent("Wedding", new DateTime(2026, 6, 1));
            var page = phone.Menu("Events");
            var list = page.FindByName<RadListView>("ListViewEvents");
            Assert.Equal("2 events", Phone.Count(page));
            // Both events fall in one group, listed newest date first: Wedding (June 2026) before
            // Engagement (March 2026).
            Assert.Equal(new[] { "Wedding", "Engagement" }, list.ShownGroups.Single().Cast<Event>().Select(x => x.EventName));

            // Tapping the last row, Engagement, opens its detail for editing.
            list.TapItem(list.ShownGroups.Single().Last());
            phone.Type("Event Name", "Engagement party");
            // Moving it to 2025 splits the list into a 2025 group and a 2026 group, while the
            // count stays at 2.
            phone.Find<DatePicker>(x => true).Date = new DateTime(2025, 3, 1);
            phone.Toolbar("Save");
            Assert.Equal("2 events", Phone.Count(page));
            Assert.Equal(new[] { "2025", "2026" }, Phone.Headers(list));

            // After the restart, the edit shows as saved in place rather than added as a third
            // event.
            new Phone(phone.Folder);
            Assert.Equal(new[] { "Wedding", "Engagement party" }, AppData.Events.Select(x => x.EventName));
        }

        [Fact]
        public void Families()
        {
            var phone = new Phone().SignUp().AddFamily("Smith").AddFamily("Brown");
            var page = (Families)phone.Menu("Families");
            // Groups are B then S, so group index 1 is S, and row 0 in it is Smith; this opens
            // Smith for editing.
            phone.Find<ListView>(x => true, page).NotifyRowTapped(1, 0, null);
            phone.Type("Family Name", "Smithson").Type("Description", "the groom's").Toolbar("Save");

            // The new name keeps the first letter, so the grouping stays B, S and the S group
            // holds only Smithson.
            Assert.Equal(new[] { "B", "S" }, page.ItemsGrouped.Select(x => x.Key));
            Assert.Equal("Smithson", page.ItemsGrouped[1].Single().FamilyName);
            Assert.Equal("2 families", Phone.Count(page));
            // After the restart, families load sorted by name: Brown, Smithson.
            new Phone(phone.Folder);
            Assert.Equal(new[] { "Brown", "Smithson" }, AppData.Families.Select(x => x.FamilyName));
        }

        [Fact]
        public void Guests()
        {
            var phone = new Phone().SignUp().AddFamily("Smith").AddFamily("Brown");
            // Ann and Bob are Smiths and Cid is a Brown. That gives counts of 2 and 1 per family,
            // 1 Alchoholic against 2 Non-Alchoholic, and 2 Veg against 1 Non-Veg.
            phone.AddGuest("Ann", "Smith", "Veg", "Alchoholic").AddGuest("Bob", "Smith", "Non-Veg", "Non-Alchoholic").AddGuest("Cid", "Brown", "Veg", "Non-Alchoholic");
            var page = (Guests)phone.Menu("Guests");
            // Each header key is the group value followed by the group's size.
            Assert.Equal(new[] { "Smith - 2", "Brown - 1" }, page.ItemsGrouped.Select(x => x.Key));
            Assert.Equal("3 guests", Phone.Count(page));

            phone.Choose("Group By", "Alchohol");
            Assert.Equal(new[] { "Alchoholic - 1", "Non-Alchoholic - 2" }, page.ItemsGrouped.Select(x => x.Key));
            phone.Choose("Group By", "Food Preference");
            Assert.Equal(new[] { "Veg - 2", "Non-Veg - 1" }, page.ItemsGrouped.Select(x => x.Key));
            // Switching back to Family restores the first grouping.
            phone.Choose("Group By", "Family");
            Assert.Equal(new[] { "Smith - 2", "Brown - 1" }, page.ItemsGrouped.Select(x => x.Key));
        }
    
        [Fact]
        public void Gifts()
        {
            // A temp folder holding one image file is offered as the device gallery through
            // MEDIA_GALLERY further down.
            var gallery = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllBytes(Path.Combine(gallery, "ring.jpg"), new byte[] { 1, 2, 3 });
            var phone = new Phone().SignUp().AddFamily("Smith").AddGuest("Ann", "Smith", "Veg", "Alchoholic").AddEvent("Wedding", new DateTime(2026, 6, 1));
            // Opening Gifts from the Wedding row's swipe label titles the page with the event
            // name.
            var page = phone.OpenFromEvent<Gifts>("Wedding", "Gifts");
            Assert.Equal("Wedding", page.Title);
            // The third amount is not a number, so its save is refused with an alert and the
            // detail page stays open for the retry below.
            foreach (var amount in new[] { "100", "25", "abc" })
            {
                phone.AddGift(amount, "Cash", "Smith");
            }
            phone.Alerted("Please enter valid cash amount in description");
            // Retrying with 50 gives three cash gifts totalling 100 + 25 + 50 = 175.
            phone.Type("Description", "50").Toolbar("Save");
            // Cash headers sum the amounts while the Gold header counts gifts, so the four gifts
            // show as Cash - 175 and Gold - 1.
            phone.Toolbar("Add").Type("Description", "Necklace").Choose("Type", "Gold").Choose("Family", "Smith").Choose("Guest", "Ann Smith").Toolbar("Save");
            var list = page.FindByName<RadListView>("ListViewGifts");
            Assert.Equal(new[] { "Cash - 175", "Gold - 1" }, Phone.Headers(list));
            Assert.Equal("4 gifts", Phone.Count(page));

            // "neck" matches Necklace regardless of case, leaving only the Gold group; clearing
            // the text brings both groups back.
            page.FindByName<SearchBar>("SearchBarText").Text = "neck";
            Assert.Equal(new[] { "Gold - 1" }, Phone.Headers(list));
            page.FindByName<SearchBar>("SearchBarText").Text = "";

            // Removing the 25 gift drops the cash total to 175 - 25 = 150.
            phone.Swipe(list, page.Items.Single(x => x.Description == "25"), "Remove");
            Assert.Equal(new[] { "Cash - 150", "Gold - 1" }, Phone.Headers(list));

            // The Add Gift label on a gift row opens a new GiftDetail prefilled with that row's
            // guest, family and event.
            phone.Swipe(list, page.Items.Single(x => x.Description == "Necklace"), "Add Gift");
            var detail = Assert.IsType<GiftDetail>(phone.Top);
            Assert.Equal(new[] { "Ann Smith", "Smith", "Wedding" }, new[] { detail.SelectedGift.Guest.Name, detail.SelectedGift.Family.FamilyName, detail.SelectedGift.Event.EventName });
            phone.Type("Description", "Ring").Choose("Type", "Gold");
            // The image area is the only StackLayout with a gesture recognizer. Tapping it raises
            // a source prompt, which takes its answer from the queue.
            var image = phone.Find<StackLayout>(x => x.GestureRecognizers.Count > 0);
            phone.Answer("Via Camera");
            phone.Tap(image);
            // No camera is available here, so that path only shows an alert.
            phone.Alerted(":( No camera available.");
            try
            {
                Environment.SetEnvironmentVariable("MEDIA_GALLERY", gallery);
                phone.Answer("Via Gallery");
                phone.Tap(image);
                // The gallery pick completes asynchronously, so the test waits up to 5 seconds for
                // the image string to be set.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => detail.SelectedGift.ImageString != null, 5000));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MEDIA_GALLERY", null);
            }
            phone.Toolbar("Save");

            new Phone(phone.Folder);
            // After the restart the 25 gift is gone and Ring is saved. Sorting keeps the check
            // independent of load order.
            Assert.Equal(new[] { "100", "50", "Necklace", "Ring" }, AppData.Gifts.Select(x => x.Description).OrderBy(x => x));
            // The saved image string must match the encoding of the gallery file's contents.
            Assert.Equal("AQID", AppData.Gifts.Single(x => x.Description == "Ring").ImageString);
        }

        [Fact]
        public void Invites()
        {
            var phone = new Phone().SignUp().AddFamily("Smith").AddFamily("Brown");
            phone.AddGuest("Ann", "Smith", "Veg", "Alchoholic").AddGuest("Bob", "Smith", "Non-Veg", "Non-Alchoholic").AddGuest("Cid", "Brown", "Veg", "Non-Alchoholic");
            phone.AddEvent("Wedding", new DateTime(2026, 6, 1));
            // The Guests label on an event row opens the Invites page for that event.
            var page = phone.OpenFromEvent<Invites>("Wedding", "Guests");
            // Saving with no guest selected is refused, and the detail page stays open for the
            // choices below.
            phone.Toolbar("Add").Toolbar("Save");
            phone.Alerted("Please select guest");
            phone.Choose("Guest", "Ann Smith").Choose("Event", "Wedding").Toolbar("Save");
            phone.AddInvite("Bob Smith", "Wedding").AddInvite("Cid Brown", "Wedding");
            var list = page.FindByName<RadListView>("ListViewInvites");
            // Grouping starts by family, with headers in name order: Brown before Smith.
            Assert.Equal(new[] { "Brown - 1", "Smith - 2" }, Phone.Headers(list));
            Assert.Equal("3 invites", Phone.Count(page));
            phone.Choose("Group By", "Food Preference");
            Assert.Equal(new[] { "Non-Veg - 1", "Veg - 2" }, Phone.Headers(list));
            phone.Choose("Group By", "Alchohol");
            Assert.Equal(new[] { "Alchoholic - 1", "Non-Alchoholic - 2" }, Phone.Headers(list));

            // The search ignores case: "cid" leaves one group holding one invite.
            page.FindByName<SearchBar>("SearchBarText").Text = "cid";
            Assert.Equal("Cid Brown", ((Invite)list.ShownGroups.Single().Single()).GuestName);
            page.FindByName<SearchBar>("SearchBarText").Text = "";

            phone.Swipe(list, page.Items.Single(x => x.GuestName == "Bob Smith"), "Remove");
            Assert.Equal("2 invites", Phone.Count(page));
            // The Gifts label on an invite opens the Gifts page, and adding a gift from there
            // prefills the invite's guest.
            phone.Swipe(list, page.Items.Single(x => x.GuestName == "Ann Smith"), "Gifts");
            Assert.IsType<Gifts>(phone.Top);
            Assert.Equal("Ann Smith", Assert.IsType<GiftDetail>(phone.Toolbar("Add").Top).SelectedGift.Guest.Name);

            // After the restart only Ann and Cid remain, which shows Bob's removal was saved.
            new Phone(phone.Folder);
            Assert.Equal(new[] { "Ann Smith", "Cid Brown" }, AppData.Invites.Select(x => x.GuestName).OrderBy(x => x));
        }
    }
}
