/*
 * Guest row in the Guest table; Ignore-marked members are not columns, and Family is linked only
 * through FamilyId, which GuestRepository fills in.
 */
using SQLite;

namespace Braveza.Models
{
    [Table("Guest")]
    public class Guest
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Ignore]
        public Family Family { get; set; }
        public int FamilyId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        [Ignore]
        public string Name => $"{FirstName} {LastName}";
        public string Gender { get; set; }
        public string FoodPrederence { get; set; }
        public string Alchohol { get; set; }
        public string ImageString { get; set; }
        [Ignore]
        public string ImagePath
        {
            // Falls back to "user.png" when ImageString is null, empty or whitespace; otherwise
            // the stored string is used as the image source.
            get
            {
                if (!string.IsNullOrWhiteSpace(ImageString))
                {
                    return ImageString;
                }
                return "user.png";
            }
        }
    }
}
