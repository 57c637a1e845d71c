/*
 * Checks the repository layer without the UI: rows are added directly to a new database file, then
 * InitializeLists loads them into AppData. The asserts show that events come back newest date
 * first and families by name. A gift's links point to the same instances held in the loaded lists,
 * and its FamilyName comes from its family.
 */
using System;
using System.IO;
using System.Linq;
using Braveza.Enums;
using Braveza.Helpers;
using Braveza.Models;
using Xunit;

namespace Braveza.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void RowsComeBackOrderedWithTheirLinksResolved()
        {
            App.InitializeRepositories(Path.Combine(Directory.CreateTempSubdirectory().FullName, AppData.DbName));
            var older = new Event { EventName = "Engagement", DateOfEvent = new DateTime(2025, 3, 1) };
            var newer = new Event { EventName = "Wedding", DateOfEvent = new DateTime(2026, 6, 1) };
            App.EventRepository.Add(older);
            App.EventRepository.Add(newer);
            var smith = new Family { FamilyName = "Smith" };
            App.FamilyRepository.Add(smith);
            App.FamilyRepository.Add(new Family { FamilyName = "Brown" });
            var guest = new Guest { FirstName = "Ann", Family = smith, FoodPrederence = "Veg", Alchohol = "Unknown" };
            App.GuestRepository.Add(guest);
            // The gift links the newer event, Smith and Ann, so after loading these should be
            // Events[0], Families[1] and Guests[0].
            App.GiftRepository.Add(new Gift { Description = "100", GiftType = GiftType.Cash, Event = newer, Family = smith, Guest = guest });

            App.InitializeLists();

            Assert.Equal(new[] { "Wedding", "Engagement" }, AppData.Events.Select(x => x.EventName));
            Assert.Equal(new[] { "Brown", "Smith" }, AppData.Families.Select(x => x.FamilyName));
            var gift = Assert.Single(AppData.Gifts);
            Assert.Equal(GiftType.Cash, gift.GiftType);
            Assert.Same(AppData.Events[0], gift.Event);
            Assert.Same(AppData.Families[1], gift.Family);
            Assert.Same(AppData.Guests[0], gift.Guest);
            Assert.Equal("Smith", gift.FamilyName);
        }
    }
}
