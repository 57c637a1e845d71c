using System.IO;
using Braveza.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Braveza.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The first argument is the device's internal storage root, else the current folder.
        /// </summary>
        public static void Main(string[] args)
        {
            new MainActivity().OnCreate(args.Length > 0 ? args[0] : Directory.GetCurrentDirectory());
        }

        public void OnCreate(string storageRoot)
        {
            Forms.Init(storageRoot);
            // The database is saved on the root folder of the device's internal memory.
            AppData.DatabasePath = Path.Combine(storageRoot, AppData.DbName);
            LoadApplication(new App());
        }
    }
}
