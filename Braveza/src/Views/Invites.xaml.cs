/*
 * A page lists invites from AppData for one event, grouped by family name, alcohol or food
 * preference, with a count label, a search filter, and navigation to detail and gift pages.
 * SortCollection does the central work: it rebuilds Items from AppData.Invites for SelectedEvent,
 * groups them with LINQ, and writes each group's "key - count" text into a field on every invite.
 * The Telerik list view then groups on that field. Adding, editing and removing invites change the
 * repository, Items and AppData.Invites together, then call SortCollection again so the list and
 * counts match.
 */
using Braveza.Helpers;
using Braveza.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Invites : ContentPage
    {
        /// <summary>
        /// Holds the LINQ groups from the last SortCollection; they are used only to read each
        /// group's key and size for the labels.
        /// </summary>
        private ObservableCollection<GroupingCollection<string, Invite>> _itemsGrouped;
        private Event _selectedEvent;
        /// <summary>
        /// Read by both switches in SortCollection: "Alchohol" and "Food Preference" are matched
        /// exactly, and any other value, including null, groups by family name.
        /// </summary>
        public string GroupBy { get; set; }

        /// <summary>
        /// Setter raises PropertyChanged so XAML bindings, such as the event picker, follow changes
        /// made in code.
        /// </summary>
        public Event SelectedEvent
        {
            get => _selectedEvent;
            set
            {
                _selectedEvent = value;
                OnPropertyChanged(nameof(SelectedEvent));
            }
        }

        private List<Event> _events;
        public List<Event> Events
        {
            get => _events;
            set
            {
                _events = value;
                OnPropertyChanged(nameof(Events));
            }
        }

        private ObservableCollection<Invite> _items;
        public ObservableCollection<Invite> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// Opens on the first event in AppData.Events, or none if the list is empty; with no event,
        /// Items keeps every invite and the count label is not set.
        /// </summary>
        public Invites()
        {
            InitializeComponent();

            Events = AppData.Events;
            Items = new ObservableCollection<Invite>(AppData.Invites);
            SelectedEvent = Events.FirstOrDefault();
            GroupBy = "Family";
            SortCollection();
        }

        /// <summary>
        /// Fixes the page to one event: the picker is hidden so the event cannot change, and the
        /// page title shows the event's name.
        /// </summary>
        public Invites(Event selectedEvent)
        {
            InitializeComponent();

            Events = AppData.Events;
            Items = new ObservableCollection<Invite>(AppData.Invites);

            SelectedEvent = selectedEvent;
            PickerEvent.IsVisible = false;
            Title = selectedEvent.EventName;

            GroupBy = "Family";
            SortCollection();
        }

        private void SortCollection()
        {
            if (SelectedEvent != null)
            {
                // Items is replaced by invites of the selected event only, matched by its Id,
                // before the grouping labels below are written on them.
                Items = new ObservableCollection<Invite>(AppData.Invites.Where(x => x.EventId == SelectedEvent.Id));
                // The singular form is used only for exactly one invite: 1 gives "1 invite", while
                // 0 or 3 give "0 invites" and "3 invites".
                LabelCount.Text = Items.Count == 1 ? $"{Items.Count} invite" : $"{Items.Count} invites";
            }

            ObservableCollection<GroupingCollection<string, Invite>> grouper;
            switch (GroupBy)
            {
                case "Alchohol":
                    grouper = new ObservableCollection<GroupingCollection<string, Invite>>
                        (
                            from item in Items.OrderBy(item => item.Id)
                            group item by item.Guest.Alchohol into itemGroup
                            select new GroupingCollection<string, Invite>(itemGroup.Key, itemGroup)
                        );

                    break;
                case "Food Preference":
                    grouper = new ObservableCollection<GroupingCollection<string, Invite>>
                        (
                            from item in Items.OrderBy(item => item.Id)
                            group item by item.Guest.FoodPrederence into itemGroup
                            select new GroupingCollection<string, Invite>(itemGroup.Key, itemGroup)
                        );
                    break;
                default:
                    grouper = new ObservableCollection<GroupingCollection<string, Invite>>
                        (
                            from item in Items.OrderBy(item => item.Id)
                            group item by item.Guest.Family.FamilyName into itemGroup
                            select new GroupingCollection<string, Invite>(itemGroup.Key, itemGroup)
                        );
                    break;
            }

            // Grouping counts here come from the selected event's invites.
            _itemsGrouped = grouper;

            // Descriptors are cleared first so that switching the grouping replaces the old group
            // descriptor instead of adding a second one.
            ListViewInvites.GroupDescriptors.Clear();
            switch (GroupBy)
            {
                case "Alchohol":
                    foreach (var group in _itemsGrouped)
                    {
                        foreach (var item in Items.Where(x => x.Guest.Alchohol == group.Key))
                        {
                            item.Alchohol = $"{group.Key} - {group.Count}";
                        }
                    }

                    ListViewInvites.GroupDescriptors.Add(new PropertyGroupDescriptor { PropertyName = "Alchohol" });
                    break;
                case "Food Preference":
                    foreach (var group in _itemsGrouped)
                    {
                        foreach (var item in Items.Where(x => x.Guest.FoodPrederence == group.Key))
                        {
                            item.FoodPrederence = $"{group.Key} - {group.Count}";
                        }
                    }

                    ListViewInvites.GroupDescriptors.Add(new PropertyGroupDescriptor { PropertyName = "FoodPrederence" });
                    break;
                default:
                    // Example: two invites in family "A" and one in "B" get FamilyName "A - 2", "A
                    // - 2" and "B - 1", so the list's group headers show the counts.
                    foreach (var group in _itemsGrouped)
                    {
                        foreach (var item in Items.Where(x => x.Guest.Family.FamilyName == group.Key))
                        {
                            item.FamilyName = $"{group.Key} - {group.Count}";
                        }
                    }

                    // The descriptor groups on the label string written above, not on the guest's
                    // own field, so the count appears in the header.
                    ListViewInvites.GroupDescriptors.Add(new PropertyGroupDescriptor {PropertyName = "FamilyName"});
                    break;
            }

        }

        private void AddGiftOnClicked(object sender, EventArgs e)
        {
            Invite newInvite = new Invite();
            // A blank Invite has Id 0, which AddToCollection treats as new and passes to the
            // repository's Add.
            Navigation.PushAsync(new Details.InviteDetail(newInvite));
        }

        /// <summary>
        /// An Id above 0 marks an existing invite: its old copy is removed from Items by Id and the
        /// repository is updated. Any other Id is added as new.
        /// </summary>
        public void AddToCollection(Invite selectedInvite)
        {
            if (selectedInvite.Id > 0)
            {
                var existingInvite = Items.FirstOrDefault(x => x.Id == selectedInvite.Id);
                if (existingInvite != null) Items.Remove(existingInvite);

                App.InviteRepository.Update(selectedInvite);
            }
            else App.InviteRepository.Add(selectedInvite);

            Items.Add(selectedInvite);
            // Only this invite is added or replaced in AppData.Invites, which holds every event's.
            AppData.Invites = AppData.Invites.Where(x => x.Id != selectedInvite.Id).Append(selectedInvite).ToList();

            // When an event is selected, SortCollection rebuilds Items from AppData.Invites, so
            // AppData must be updated first or the change would not show.
            SortCollection();
        }

        private void EventSelectedIndexChanged(object sender, EventArgs e)
        {
            SortCollection();
        }

        private void GroupByOnSelectedIndexChanged(object sender, EventArgs e)
        {
            SortCollection();
        }

        private void ItemTapped(object sender, ItemTapEventArgs e)
        {
            // The detail page receives a new Invite with copied fields, so its edits touch a
            // separate object, not the one in the list. FoodPrederence, Alchohol and FamilyName
            // carry the "key - count" labels written by SortCollection.
            if (e.Item is Invite invite)
            {
                Navigation.PushAsync(new Details.InviteDetail(new Invite
                {
                    Id = invite.Id,
                    FoodPrederence = invite.FoodPrederence,
                    Alchohol = invite.Alchohol,
                    Guest = invite.Guest,
                    Event = invite.Event,
                    Description = invite.Description,
                    FamilyName = invite.FamilyName,
                    GuestId = invite.GuestId,
                    EventId = invite.EventId
                }));
            }
        }

        private void RemoveInviteTapped(object sender, EventArgs e)
        {
            // The tapped label sits in the item's swipe content, so its BindingContext is the
            // invite of that row.
            var invite = (Invite)((Label)sender).BindingContext;

            App.InviteRepository.Delete(invite);

            Items.Remove(invite);
            // AppData.Invites must drop the invite as well, because the following SortCollection
            // rebuilds Items from it.
            AppData.Invites = AppData.Invites.Where(x => x.Id != invite.Id).ToList();
            SortCollection();

            // Closes the open swipe panel once the row's list has been rebuilt.
            ListViewInvites.EndItemSwipe(true);
        }

        private void GiftsTapped(object sender, EventArgs e)
        {
            var invite = (Invite)((Label)sender).BindingContext;
            Navigation.PushAsync(new Gifts(SelectedEvent,invite.Guest));

            ListViewInvites.EndItemSwipe(true);
        }

        private bool Filter(object arg)
        {
            // Matching ignores case and surrounding spaces: the text is trimmed and lower-cased,
            // then looked for inside the guest name or the family name.
            var txt = SearchBarText.Text.Trim().ToLower();

            var item = (Invite)arg;
            return item.Guest.Name.ToLower().Contains(txt) || item.Guest.Family.FamilyName.ToLower().Contains(txt);
        }

        private void SearchBarTextOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Descriptors are cleared on every change, so text of two characters or fewer, or only
            // spaces, shows every invite.
            ListViewInvites.FilterDescriptors.Clear();
            if (!string.IsNullOrWhiteSpace(e.NewTextValue) && e.NewTextValue.Length > 2 && !string.IsNullOrWhiteSpace(SearchBarText.Text.Trim()))
            {
                ListViewInvites.FilterDescriptors.Add(new DelegateFilterDescriptor { Filter = Filter });
            }
        }
    }
}
