using System;
using SQLite;

namespace Braveza.Models
{
    [Table("Event")]
    public class Event
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string EventName { get; set; }
        public DateTime DateOfEvent { get; set; }
        public string Description { get; set; }
        public string ImageString { get; set; }
        /// <summary>
        /// The Events list groups on the year of the event.
        /// </summary>
        [Ignore]
        public int EventYear => DateOfEvent.Year;
        [Ignore]
        public string EventTime => DateOfEvent.ToString("D");
        [Ignore]
        public string ImagePath
        {
            // Falls back to the app's logo when no image path is stored.
            get
            {
                if (!string.IsNullOrWhiteSpace(ImageString))
                {
                    return ImageString;
                }
                return "logo.png";
            }
        }
    }
}
