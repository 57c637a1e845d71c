using System;
using System.IO;
using Braveza.Enums;
using SQLite;
using Xamarin.Forms;

namespace Braveza.Models
{
    [Table("Gift")]
    public class Gift
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Description { get; set; }
        public GiftType? GiftType { get; set; }
        public int EventId { get; set; }
        public int FamilyId { get; set; }
        public int GuestId { get; set; }
        /// <summary>
        /// The picked image as Base64.
        /// </summary>
        public string ImageString { get; set; }
        [Ignore]
        public Event Event { get; set; }
        [Ignore]
        public Family Family { get; set; }
        [Ignore]
        public Guest Guest { get; set; }
        /// <summary>
        /// Group label written by the Gifts page, e.g. "Cash - 175".
        /// </summary>
        [Ignore]
        public string GiftTypeString { get; set; }
        [Ignore]
        public string FamilyName { get => Family?.FamilyName; }
        [Ignore]
        public ImageSource ImagePath
        {
            // No image is shown when no image is stored.
            get
            {
                if (string.IsNullOrWhiteSpace(ImageString))
                {
                    return null;
                }
                return ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(ImageString)));
            }
        }
    }
}
