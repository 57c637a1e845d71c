/*
 * A family stored as a SQLite row, its Id set by the database.
 */
using SQLite;

namespace Braveza.Models
{
    [Table("Family")]
    public class Family
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FamilyName { get; set; }
        public string Description { get; set; }
    }
}
