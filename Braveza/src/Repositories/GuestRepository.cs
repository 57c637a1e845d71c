/*
 * Guest storage that writes FamilyId from the attached Family and, on read, reattaches the Family
 * from AppData.Families.
 */
using Braveza.Helpers;
using Braveza.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Braveza.Repositories
{
    public class GuestRepository
    {
        SQLiteConnection _connection;
        public GuestRepository(string dbPath)
        {
            _connection = new SQLiteConnection(dbPath, storeDateTimeAsTicks: true);
            _connection.CreateTable<Guest>();
        }
        public void Add(Guest guest)
        {
            // Family must be set before Add or Update, or this line throws.
            guest.FamilyId = guest.Family.Id;
            _connection.Insert(guest);
        }
        public void Update(Guest guest)
        {
            guest.FamilyId = guest.Family.Id;
            _connection.Update(guest);
        }
        public List<Guest> GetAll()
        {
            List<Guest> guests = _connection.Table<Guest>().ToList();
            foreach (Guest guest in guests)
            {
                // AppData.Families must be loaded first; a FamilyId with no match leaves Family
                // null.
                guest.Family = AppData.Families.FirstOrDefault(x => x.Id == guest.FamilyId);
            }
            // Name is the first name then the last name, so "Ana Silva" sorts before "Bruno
            // Costa".
            return guests.OrderBy(x=>x.Name).ToList();
        }

        public string StatusMessage { get; set; }
    }
}
