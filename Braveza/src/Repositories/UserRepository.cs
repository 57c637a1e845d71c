/*
 * User storage on its own SQLite connection, which creates the User table if it is absent; GetAll
 * returns every stored user unsorted.
 */
using Braveza.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Braveza.Repositories
{
    public class UserRepository
    {
        SQLiteConnection _connection;
        public UserRepository(string dbPath)
        {
            _connection = new SQLiteConnection(dbPath, storeDateTimeAsTicks: true);
            _connection.CreateTable<User>();

        }
        public void Add(User user)
        {
            _connection.Insert(user);
        }
        public void Update(User user)
        {
            _connection.Update(user);
        }
        public void Delete()
        {
            // Drops the whole User table rather than one row, and only the constructor recreates
            // it.
            _connection.DropTable<User>();
        }
        public List<User> GetAll()
        {
            return _connection.Table<User>().ToList();
        }
    }
}
