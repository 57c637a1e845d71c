/*
 * Drives the app through the Phone helper, chaining taps, typing and choices, and checks both what
 * a page lists in Items and what AppData holds. TwoEvents prepares a signed-up user with one
 * family, one guest and two events, so each test can tell one event's rows from another's.
 */
using System;
using System.Linq;
using Braveza.Helpers;
using Braveza.Views;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xunit;

namespace Braveza.Tests
{
    /// <summary>
    /// The Gifts and Invites pages with more than one event, and before any event exists.
    /// </summary>
    public class GiftsAndInvitesTests
    {
        private static Phone TwoEvents()
        {
            return new Phone().SignUp().AddFamily("Smith").AddGuest("Ann", "Smith", "Veg", "Alchoholic")
                .AddEvent("Wedding", new DateTime(2026, 6, 1)).AddEvent("Party", new DateTime(2026, 7, 1));
        }

        [Fact]
        public void FirstGiftFromTheMenuBeforeAnyEventExistedIsListed()
        {
            var phone = new Phone().SignUp().AddFamily("Smith").AddEvent("Wedding", new DateTime(2026, 6, 1));
            var page = (Gifts)phone.Menu("Gifts");
            // The gift is added from the Gifts menu page itself, and must then appear both on that
            // page and in AppData.
            phone.Toolbar("Add", page).Type("Description", "100").Choose("Type", "Cash").Choose("Family", "Smith").Choose("Event", "Wedding").Toolbar("Save");

            Assert.Equal("100", page.Items.Single().Description);
            Assert.Equal("100", AppData.Gifts.Single().Description);
        }

        [Fact]
        public void RowsOfOtherEventsStayWhenOneEventsRowsChange()
        {
            var phone = TwoEvents();
            phone.OpenFromEvent<Gifts>("Wedding", "Gifts");
            phone.AddGift("100", "Cash", "Smith");
            var party = phone.OpenFromEvent<Gifts>("Party", "Gifts");
            phone.AddGift("50", "Cash", "Smith").AddGift("20", "Cash", "Smith");
            // Removes the 20 gift on the Party page; 100 from Wedding and 50 from Party remain,
            // and as strings "100" sorts before "50".
            phone.Swipe(party.FindByName<RadListView>("ListViewGifts"), party.Items.Single(x => x.Description == "20"), "Remove");
            Assert.Equal(new[] { "100", "50" }, AppData.Gifts.Select(x => x.Description).OrderBy(x => x));
            Assert.Equal("100", phone.OpenFromEvent<Gifts>("Wedding", "Gifts").Items.Single().Description);

            phone.OpenFromEvent<Invites>("Wedding", "Guests");
            phone.AddInvite("Ann Smith", "Wedding");
            var invites = phone.OpenFromEvent<Invites>("Party", "Guests");
            phone.AddInvite("Ann Smith", "Party").AddInvite("Ann Smith", "Party");
            // There are three invites, one for Wedding and two for Party; removing Party's first
            // leaves two, and Wedding's invite is still listed.
            phone.Swipe(invites.FindByName<RadListView>("ListViewInvites"), invites.Items.First(), "Remove");
            Assert.Equal(2, AppData.Invites.Count);
            Assert.Single(phone.OpenFromEvent<Invites>("Wedding", "Guests").Items);
        }

        [Fact]
        public void InviteHeadersCountTheChosenEventsInvitesOnly()
        {
            var phone = TwoEvents();
            phone.OpenFromEvent<Invites>("Wedding", "Guests");
            phone.AddInvite("Ann Smith", "Wedding").AddInvite("Ann Smith", "Party").AddInvite("Ann Smith", "Party");

            // A new Phone on the same folder logs on again, so the page is built from stored data.
            // The header first reads Smith - 2; once Wedding is chosen it reads Smith - 1,
            // Wedding's single invite rather than all three.
            phone = new Phone(phone.Folder).LogOn();
            var page = phone.Menu("Invites");
            Assert.Equal(new[] { "Smith - 2" }, Phone.Headers(page.FindByName<RadListView>("ListViewInvites")));
            phone.Choose("Event", "Wedding");
            Assert.Equal(new[] { "Smith - 1" }, Phone.Headers(page.FindByName<RadListView>("ListViewInvites")));
        }

        [Fact]
        public void EditedEventKeepsItsGiftsAndInvites()
        {
            var phone = TwoEvents();
            phone.OpenFromEvent<Gifts>("Wedding", "Gifts");
            phone.AddGift("100", "Cash", "Smith");
            phone.OpenFromEvent<Invites>("Wedding", "Guests");
            phone.AddInvite("Ann Smith", "Wedding");
            var events = phone.Menu("Events").FindByName<RadListView>("ListViewEvents");
            // The stack is popped to its root before the Wedding row is tapped, so the edit page
            // opens from the root.
            phone.Main.PopToRootAsync();
            events.TapItem(AppData.Events.Single(x => x.EventName == "Wedding"));
            phone.Type("Event Name", "Wedding day").Toolbar("Save");

            // After the rename, the gift and invite made under Wedding are found under Wedding
            // day.
            Assert.Single(phone.OpenFromEvent<Gifts>("Wedding day", "Gifts").Items);
            Assert.Single(phone.OpenFromEvent<Invites>("Wedding day", "Guests").Items);
        }
    }
}
