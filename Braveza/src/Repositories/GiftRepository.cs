/*
 * Gift storage whose Add and Update copy the ids of the attached Event, Family and Guest objects
 * into id columns, and whose GetAll reverses this by looking those ids up in AppData's cached
 * lists.
 */
using Braveza.Helpers;
using Braveza.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Braveza.Repositories
{
    public class GiftRepository
    {
        SQLiteConnection _connection;
        public GiftRepository(string dbPath)
        {
            _connection = new SQLiteConnection(dbPath, storeDateTimeAsTicks: true);
            _connection.CreateTable<Gift>();
        }
        public void Add(Gift gift)
        {
            // Event is required, since a null Event throws here; a null Family or Guest leaves its
            // id unchanged.
            gift.EventId = gift.Event.Id;
            if (gift.Family != null) { gift.FamilyId = gift.Family.Id; }
            if (gift.Guest != null) { gift.GuestId = gift.Guest.Id; }

            _connection.Insert(gift);
        }

        public void Update(Gift gift)
        {
            gift.EventId = gift.Event.Id;
            if (gift.Family != null) { gift.FamilyId = gift.Family.Id; }
            if (gift.Guest != null) { gift.GuestId = gift.Guest.Id; }

            _connection.Update(gift);
        }
        public void Delete(Gift item)
        {
            _connection.Delete(item);
        }

        public List<Gift> GetAll()
        {
            List<Gift> giftList = _connection.Table<Gift>().ToList();
            foreach (Gift gift in giftList)
            {
                // An id of 0 means no family or guest, since SQLite AutoIncrement keys start at 1;
                // an id with no match in the cache yields null.
                if (gift.FamilyId > 0)
                {
                    gift.Family = AppData.Families.FirstOrDefault(x => x.Id == gift.FamilyId);
                }
                if (gift.GuestId > 0)
                {
                    gift.Guest = AppData.Guests.FirstOrDefault(x => x.Id == gift.GuestId);
                }
                gift.Event = AppData.Events.FirstOrDefault(x => x.Id == gift.EventId);
            }

            // Sorted in memory by Description after the lookups.
            return giftList.OrderBy(x =>x.Description).ToList();
        }

        public string StatusMessage { get; set; }
    }
}
