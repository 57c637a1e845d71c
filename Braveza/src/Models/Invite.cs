/*
 * Invite row linking one guest to one event by id; InviteRepository attaches the Guest and Event
 * objects, and the Ignore-marked fields are not stored.
 */
using SQLite;

namespace Braveza.Models
{
    [Table("Invite")]
    public class Invite
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int GuestId { get; set; }
        public int EventId { get; set; }
        [Ignore]
        public Guest Guest { get; set; }
        [Ignore]
        public Event Event { get; set; }
        public string Description { get; set; }
        [Ignore]
        public string FamilyName { get; set; }
        /// <summary>
        /// Null when no Guest is attached.
        /// </summary>
        [Ignore]
        public string GuestName { get => Guest?.Name; }
        [Ignore]
        public string FoodPrederence { get; set; }
        [Ignore]
        public string Alchohol { get; set; }

    }
}
