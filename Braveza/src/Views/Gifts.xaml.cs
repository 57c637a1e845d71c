/*
 * Shows the gifts recorded for one event, optionally narrowed to one guest and that guest's
 * family, and keeps the repository and the shared AppData.Gifts list in step with edits.
 * SortCollection rebuilds Items from AppData.Gifts after each constructor run, event change, save
 * or removal, updates the count label and writes a per-type summary into each gift's
 * GiftTypeString. AddToCollection saves a gift and replaces any listed row with the same Id. Taps
 * open GiftDetail pages, and search text adds a delegate filter to the list view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Braveza.Details;
using Braveza.Helpers;
using Braveza.Models;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GroupingCollection = Braveza.Helpers.GroupingCollection<string, Braveza.Models.Gift>;

namespace Braveza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Gifts : ContentPage
    {
        /// <summary>
        /// Offers every event in the picker and starts on the first one, or on null when
        /// AppData.Events is empty.
        /// </summary>
        public Gifts()
        {
            InitializeComponent();

            Events = AppData.Events;
            SelectedEvent = Events.FirstOrDefault();

            SortCollection();
        }

        /// <summary>
        /// Fixes the page to one event and hides the picker so it cannot change; a non-null guest
        /// narrows the list to that guest and family.
        /// </summary>
        public Gifts(Event selectedEvent, Guest guest = null)
        {
            InitializeComponent();

            Events = AppData.Events;
            SelectedEvent = selectedEvent;

            // Must be set before SortCollection runs, because SortCollection reads it to choose
            // the filter.
            _selectedGuest = guest;

            PickerEvent.IsVisible = false;

            Title = selectedEvent.EventName;

            SortCollection();
        }

        private ObservableCollection<GroupingCollection> _itemsGrouped;

        private Guest _selectedGuest;
        private Event _selectedEvent;
        public Event SelectedEvent
        {
            get => _selectedEvent;
            set
            {
                _selectedEvent = value;
                OnPropertyChanged();
            }
        }

        private List<Event> _events;
        public List<Event> Events
        {
            get => _events;
            set
            {
                _events = value;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<Gift> _items = new ObservableCollection<Gift>();
        public ObservableCollection<Gift> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged();
            }
        }

        private void SortCollection()
        {
            if (SelectedEvent != null)
            {
                if (_selectedGuest != null)
                {
                    // A gift matches by guest Id or by family Id: for a guest with Id 5 and
                    // FamilyId 2, a gift with GuestId 7 and FamilyId 2 is included.
                    Items = new ObservableCollection<Gift>(AppData.Gifts.Where(x =>
                        x.EventId == SelectedEvent.Id && (x.GuestId == _selectedGuest.Id || x.FamilyId == _selectedGuest.FamilyId)));
                }
                else
                {
                    Items = new ObservableCollection<Gift>(AppData.Gifts.Where(x =>
                        x.EventId == SelectedEvent.Id));
                }
              
                // Gives "1 gift" for a count of 1 and "0 gifts" or "3 gifts" otherwise.
                LabelCount.Text = Items.Count == 1 ? $"{Items.Count} gift" : $"{Items.Count} gifts";
            }

            // With no event selected, Items is not rebuilt and keeps its rows, none on first load.
            if (Items == null)
            {
                return;
            }

            // Ordering by Id before grouping keeps each group's gifts in Id order; the group key
            // is the GiftType's string form.
            var itemsSortedAndGrouped = Items.OrderBy(item => item.Id).GroupBy(item => item.GiftType.ToString())
                .Select(itemGroup => new GroupingCollection(itemGroup.Key, itemGroup));

            _itemsGrouped = new ObservableCollection<GroupingCollection>(itemsSortedAndGrouped);

            foreach (var group in _itemsGrouped)
            {
                foreach (var gift in Items.Where(x => x.GiftType.ToString() == group.Key))
                {
                    // Groups whose key contains "Cash" show the total of their descriptions read
                    // as integers: descriptions "50" and "20" give "Cash - 70". Other groups show
                    // their size, such as "{key} - 3".
                    if (group.Key.Contains("Cash"))
                    {
                        gift.GiftTypeString = $"{group.Key} - {group.Sum(x => int.Parse(x.Description))}";
                    }
                    else
                    {
                        gift.GiftTypeString = $"{group.Key} - {group.Count}";
                    }
                }
            }
        }
         
        #region Events
        /// <summary>
        /// Pre-fills the new gift with the current guest, family and event so the detail page opens
        /// tied to this page's context.
        /// </summary>
        private void AddGiftOnClicked(object sender, EventArgs e)
        {
            var gift = new Gift();

            if (_selectedGuest != null)
            {
                gift.Guest = _selectedGuest;
                gift.GuestId = _selectedGuest.Id;
                gift.Family = _selectedGuest.Family;
                gift.FamilyId = _selectedGuest.FamilyId;
            }

            if (SelectedEvent != null)
            {
                gift.Event = SelectedEvent;
                gift.EventId = SelectedEvent.Id;
            }

            Navigation.PushAsync(new GiftDetail(gift));
        }

        public void AddToCollection(Gift selectedGift)
        {
            // An Id above zero marks a stored gift; its old row is removed first so Items never
            // holds two rows with the same Id.
            if (selectedGift.Id > 0)
            {
                var gift = Items.FirstOrDefault(x => x.Id == selectedGift.Id);
                if (gift != null)
                {
                    Items.Remove(gift);
                }

                App.GiftRepository.Update(selectedGift);
            }
            else
            {
                App.GiftRepository.Add(selectedGift);
            }

            Items.Add(selectedGift);

            // AppData.Gifts must be updated here, because SortCollection rebuilds Items from it
            // and would otherwise drop or revert this gift.
            AppData.Gifts = AppData.Gifts.Where(x => x.Id != selectedGift.Id).Append(selectedGift).ToList();

            SortCollection();
        }

        private void EventSelectedIndexChanged(object sender, EventArgs e)
        {
            SortCollection();
        }

        private void ItemTapped(object sender, ItemTapEventArgs e)
        {
            if (e.Item is Gift gift)
            {
                // Passes a new Gift with copied fields, so the listed object itself is not handed
                // to the detail page.
                Navigation.PushAsync(new GiftDetail(new Gift
                {
                    Guest = gift.Guest, 
                    Event = gift.Event, 
                    Family = gift.Family, 
                    Description = gift.Description, 
                    FamilyId = gift.FamilyId, 
                    GuestId = gift.GuestId, 
                    Id = gift.Id, 
                    EventId = gift.EventId, 
                    GiftType = gift.GiftType, 
                    ImageString = gift.ImageString
                }));
            }
        }

        private void RemoveTapped(object sender, EventArgs e)
        {
            // The sender is the swipe Label, and its BindingContext is the Gift of that row.
            var gift = (Gift)((Label)sender).BindingContext;

            App.GiftRepository.Delete(gift);
            Items.Remove(gift);
            // Removing from AppData.Gifts keeps the deleted gift from reappearing when
            // SortCollection rebuilds Items.
            AppData.Gifts = AppData.Gifts.Where(x => x.Id != gift.Id).ToList();

            SortCollection();

            // Closes the open swipe once the row has been removed.
            ListViewGifts.EndItemSwipe(true);
        }
        
        private void GiftTapped(object sender, EventArgs e)
        {
            var gift = (Gift)((Label)sender).BindingContext;

            // Starts a new gift for the same guest, family and event, with no Id, description or
            // type carried over.
            Navigation.PushAsync(new GiftDetail(new Gift
            {
                Guest = gift.Guest, 
                GuestId = gift.GuestId,
                Event = gift.Event, 
                EventId = gift.EventId,
                Family = gift.Family,
                FamilyId = gift.FamilyId
            }));

            ListViewGifts.EndItemSwipe(true);
        }

        private bool Filter(object arg)
        {
            // Matching is a case-insensitive substring test on the trimmed query against
            // Description or FamilyName; blank fields never match.
            var query = SearchBarText.Text.Trim().ToLower();
            var gift = (Gift)arg;

            return !string.IsNullOrWhiteSpace(gift.Description) && gift.Description.ToLower().Contains(query) ||
                   !string.IsNullOrWhiteSpace(gift.FamilyName) && gift.FamilyName.ToLower().Contains(query);
        }

        private void SearchBarTextOnTextChanged(object sender, TextChangedEventArgs e)
        {
            ListViewGifts.FilterDescriptors.Clear();
            // Clearing first means text of three characters or fewer shows every row: "ab" lists
            // all gifts, while "abc" applies the filter.
            if (!string.IsNullOrWhiteSpace(e.NewTextValue) && e.NewTextValue.Length > 2 && !string.IsNullOrWhiteSpace(SearchBarText.Text.Trim()))
            {
                var filter = new DelegateFilterDescriptor { Filter = Filter };
                ListViewGifts.FilterDescriptors.Add(filter);
            }
        }

        #endregion  
    }
}
