/*
 * Event storage on its own SQLite connection, which stores DateTime values as ticks and creates
 * the Event table if it is absent; GetAll returns events newest first by DateOfEvent.
 */
using Braveza.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Braveza.Repositories
{
    public class EventRepository
    {
        SQLiteConnection _connection;
        public EventRepository(string dbPath)
        {
            // Each repository instance opens a separate connection to the file at dbPath.
            _connection = new SQLiteConnection(dbPath, storeDateTimeAsTicks: true);
            _connection.CreateTable<Event>();
        }
        public void Add(Event evnt)
        {
            _connection.Insert(evnt);
        }

        public void Update(Event evnt)
        {
            _connection.Update(evnt);
        }

        public List<Event> GetAll()
        {
            return _connection.Table<Event>().OrderByDescending(x => x.DateOfEvent).ToList();
        }
        public string StatusMessage { get; set; }
    }
}
