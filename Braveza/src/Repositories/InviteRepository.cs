/*
 * Invite storage that converts between the attached Event and Guest objects and their id columns;
 * GetAll relies on AppData.Guests and AppData.Events being loaded and sorts invites by
 * Description.
 */
using Braveza.Helpers;
using Braveza.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Braveza.Repositories
{
    public class InviteRepository
    {
        SQLiteConnection _connection;
        public InviteRepository(string dbPath)
        {
            _connection = new SQLiteConnection(dbPath, storeDateTimeAsTicks: true);
            _connection.CreateTable<Invite>();
        }
        public void Add(Invite invite)
        {
            // Event is required, since a null Event throws; a null Guest keeps whatever GuestId
            // the invite already has.
            invite.EventId = invite.Event.Id;
            if (invite.Guest != null)
            {
                invite.GuestId = invite.Guest.Id;
            }
            _connection.Insert(invite);
        }

        public void Update(Invite invite)
        {
            invite.EventId = invite.Event.Id;
            if (invite.Guest != null)
            {
                invite.GuestId = invite.Guest.Id;
            }
            _connection.Update(invite);
        }
        public void Delete(Invite invite)
        {
            // Deletes the row matching the invite's Id.
            _connection.Delete(invite);
        }
        public List<Invite> GetAll()
        {
            List<Invite> inviteList = _connection.Table<Invite>().ToList();
            foreach (Invite invite in inviteList)
            {
                // A GuestId of 0 means no guest, so the lookup is skipped and Guest stays null; an
                // EventId with no match leaves Event null.
                if (invite.GuestId > 0)
                {
                    invite.Guest = AppData.Guests.FirstOrDefault(x => x.Id == invite.GuestId);
                }
                invite.Event = AppData.Events.FirstOrDefault(x => x.Id == invite.EventId);
            }
            return inviteList.OrderBy(x=>x.Description).ToList();
        }
    }
}
