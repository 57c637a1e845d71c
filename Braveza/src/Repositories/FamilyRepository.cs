/*
 * Family storage on its own SQLite connection, with DateTime values stored as ticks; the Family
 * table is created if it is absent, and GetAll sorts families alphabetically by FamilyName.
 */
using Braveza.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace Braveza.Repositories
{
    public class FamilyRepository
    {
        SQLiteConnection _connection;
        public FamilyRepository(string dbPath)
        {
            _connection = new SQLiteConnection(dbPath, storeDateTimeAsTicks: true);
            _connection.CreateTable<Family>();
        }
        public void Add(Family family)
        {
            _connection.Insert(family);
        }
        public void Update(Family family)
        {
            _connection.Update(family);
        }
        public List<Family> GetAll()
        {
            // The sort runs in SQL through the Table query, so "Costa" comes before "Silva".
            return _connection.Table<Family>().OrderBy(x=>x.FamilyName).ToList();
        }
        public string StatusMessage { get; set; }
    }
}
