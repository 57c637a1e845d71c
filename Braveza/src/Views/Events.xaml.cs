using Braveza.Details;
using Braveza.Helpers;
using Braveza.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Events
    {
        private ObservableCollection<Event> _items;

        public ObservableCollection<Event> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged();
            }
        }

        public Events()
        {
            InitializeComponent();
            // Wraps the shared list so the page can add and remove items without touching
            // AppData.Events directly.
            Items = new ObservableCollection<Event>(AppData.Events);
            SortCollection();
        }

        /// <summary>
        /// Updates the event count label.
        /// </summary>
        private void SortCollection()
        {
            // Gives singular wording for exactly one event, for example "1 event" but "0 events"
            // and "3 events".
            LabelCount.Text = Items.Count == 1 ? $"{Items.Count} event" : $"{Items.Count} events";
        }

        /// <summary>
        /// Called when [add event component click].
        /// </summary>
        private void AddEventOnClicked(object sender, EventArgs e)
        {
            Event eventObject = new Event { DateOfEvent = DateTime.Now };
            Navigation.PushAsync(new EventDetail(eventObject));
        }

        /// <summary>
        /// Adds event to collection.
        /// </summary>
        /// <param name="eventObject">The event that is being updated or created</param>
        public void AddToCollection(Event eventObject)
        {
            // An Id above zero marks an event already stored, so it is updated and its old list
            // entry removed. Zero or less means a new event that the repository adds.
            if (eventObject.Id > 0)
            {
                // update the event database
                Event oldEvent = Items.FirstOrDefault(x => x.Id == eventObject.Id);
                if (oldEvent != null)
                {
                    Items.Remove(oldEvent);
                }
                App.EventRepository.Update(eventObject);
            }
            else
            {
                // create the event in database
                App.EventRepository.Add(eventObject);
            }

            // The saved object is appended rather than put back in place. The list's descending
            // DateOfEvent sort and EventYear grouping decide where it shows.
            Items.Add(eventObject);

            // AppData.Events is replaced by a snapshot of Items, keeping the shared copy in step
            // with the page.
            AppData.Events = Items.ToList();

            SortCollection();
        }

        /// <summary>
        /// Handles the OnTapped event of the Guests control.
        /// </summary>
        private void GuestsOnTapped(object sender, EventArgs e)
        {
            Event eventObject = (Event)((Label)sender).BindingContext;
            Navigation.PushAsync(new Invites(eventObject));
            // Closes the swipe panel so the row is not still open on return.
            ListViewEvents.EndItemSwipe(true);
        }

        /// <summary>
        /// Handles the OnTapped event of the Gifts control.
        /// </summary>
        private void GiftsOnTapped(object sender, EventArgs e)
        {
            Event eventObject = (Event)((Label)sender).BindingContext;
            Navigation.PushAsync(new Gifts(eventObject, null));
            ListViewEvents.EndItemSwipe(true);
        }

        /// <summary>
        /// Handles the ItemTapped event of the list view.
        /// </summary>
        private void ItemTapped(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            if (e.Item is Event source)
            {
                // Edits go to a copy so the listed item stays unchanged until a save comes back
                // through AddToCollection. Only these five fields are copied; any other field
                // starts at its default in the copy.
                Event eventObject = new Event
                {
                    Description = source.Description,
                    Id = source.Id,
                    ImageString = source.ImageString,
                    EventName = source.EventName,
                    DateOfEvent = source.DateOfEvent
                };
                Navigation.PushAsync(new EventDetail(eventObject));
            }
        }
    }
}
