/*
 * Static lists shared across the app; the Gift, Guest and Invite repositories look up related
 * records in Families, Guests and Events, so these must be loaded first.
 */
using Braveza.Models;
using System.Collections.Generic;

namespace Braveza.Helpers
{
    public static class AppData
    {
        public static string DatabasePath { get; set; }
        public static List<Event> Events { get; set; }
        public static List<Family> Families { get; set; }
        public static List<Guest> Guests { get; set; }
        public static List<Gift> Gifts { get; set; }
        public static List<Invite> Invites { get; set; }

        public static string DbName = "braveza.db3";

        public static string Fingerprint = "Fingerprint";

    }
}
