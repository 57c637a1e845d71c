/*
 * User row holding a username with its password and salt as byte arrays.
 */
using PCLCrypto;
using Xamarin.Forms;
using SQLite;

namespace Braveza.Models
{
    [Table("User")]
    public class User
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Username { get; set; }
        public byte[] Password { get; set; }
        public byte[] SaltKey { get; set; }
    }
}
