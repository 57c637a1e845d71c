/*
 * Menu entry pairing an id and title with the page it opens.
 */
using Xamarin.Forms;

namespace Braveza.Helpers
{
    public class DashboardMenuItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public ContentPage TargetType { get; set; }
    }
}
