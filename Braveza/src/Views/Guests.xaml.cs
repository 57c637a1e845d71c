/*
 * Shows the guest list in groups by family, alcohol or food preference, and keeps it in step with
 * the detail page. The constructor copies AppData.Guests into Items and builds ItemsGrouped from
 * it. AddToCollection saves a guest through App.GuestRepository, puts it back into Items, writes
 * Items back to AppData.Guests and regroups. The add button and a tapped row each open GuestDetail
 * with a separate Guest object rather than the listed one.
 */
using Braveza.Details;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Braveza.Helpers;
using Braveza.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Guests : ContentPage
    {
        /// <summary>
        /// Backing field for ItemsGrouped; the setter raises a property change so bound views pick
        /// up each new collection.
        /// </summary>
        private ObservableCollection<GroupingCollection<string, Guest>> _itemsGrouped;

        // Public properties
        public string GroupBy { get; set; }
        public ObservableCollection<Guest> Items { get; set; }
        public ObservableCollection<GroupingCollection<string, Guest>> ItemsGrouped
        {
            get => _itemsGrouped;
            set
            {
                _itemsGrouped = value;
                OnPropertyChanged(nameof(ItemsGrouped));
            }
        }

        public Guests()
        {
            InitializeComponent();

            // Any GroupBy value other than "Alchohol" or "Food Preference" falls to the default
            // branch, which groups by family name.
            GroupBy = "Family";

            Items = new ObservableCollection<Guest>(AppData.Guests);

            SortCollection();
        }

        private void SortCollection()
        {
            // Create grouped list
            IEnumerable<GroupingCollection<string, Guest>> sortedList;
            switch (GroupBy)
            {
                case "Alchohol":
                    // Each branch sorts by Id before grouping, and LINQ GroupBy keeps groups in
                    // order of their first member. For example, Ids 1 Smith, 2 Jones, 3 Smith give
                    // Smith [1, 3], then Jones [2].
                    sortedList = Items.OrderBy(item => item.Id).GroupBy(item => item.Alchohol).Select(itemGroup => new GroupingCollection<string, Guest>(itemGroup.Key, itemGroup));
                    break;
                case "Food Preference":
                    sortedList = Items.OrderBy(item => item.Id).GroupBy(item => item.FoodPrederence).Select(itemGroup => new GroupingCollection<string, Guest>(itemGroup.Key, itemGroup));
                    break;
                default:
                    // Group by family
                    sortedList = Items.OrderBy(item => item.Id).GroupBy(item => item.Family.FamilyName).Select(itemGroup => new GroupingCollection<string, Guest>(itemGroup.Key, itemGroup));
                    break;
            }

            // The grouped list is rebuilt on every call rather than patched, so each group key
            // gets its count suffix only once.
            ItemsGrouped = new ObservableCollection<GroupingCollection<string, Guest>>(sortedList);

            // Get the sum for each group
            foreach (GroupingCollection<string, Guest> group in ItemsGrouped)
            {
                // Update key to include sum
                group.Key = $"{group.Key} - {group.Count}";
            }

            // Set the displayed count
            LabelCount.Text = Items.Count == 1 ? $"{Items.Count} guest" : $"{Items.Count} guests";
        }

        /// <summary>
        /// An Id above zero marks a stored guest to update, and any other Id is added as new.
        /// Either way the guest ends up at the end of Items, but the Id sort in SortCollection
        /// restores its place.
        /// </summary>
        public void AddToCollection(Guest selectedGuest)
        {
            // If we are editing an existing guest...
            if (selectedGuest.Id > 0)
            {
                // Remove from collection
                Guest existingGuest = Items.FirstOrDefault(x => x.Id == selectedGuest.Id);

                if (existingGuest != null)
                {
                    // The old entry is removed first so the edited guest does not appear twice
                    // after the later Add.
                    Items.Remove(existingGuest);
                }

                // Update in the DB
                App.GuestRepository.Update(selectedGuest);
            }
            else
            {
                // Save to DB
                App.GuestRepository.Add(selectedGuest);
            }

            // Add to collection
            Items.Add(selectedGuest);

            // Update app collection
            AppData.Guests = Items.ToList();

            // Sort collection
            SortCollection();
        }

        private void AddGuestOnClicked(object sender, EventArgs e)
        {
            // Edit details
            var model = new Guest();
            // The blank Guest is passed to GuestDetail, and AddToCollection adds it as new when
            // its Id is not above zero.
            Navigation.PushAsync(new GuestDetail(model));
        }

        private void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is Guest item)
            {
                // Edit details
                var model = new Guest { Id = item.Id, Family = item.Family, FamilyId = item.FamilyId, FoodPrederence = item.FoodPrederence, Alchohol = item.Alchohol, Gender = item.Gender, ImageString = item.ImageString, FirstName = item.FirstName, LastName = item.LastName };
                // The model is a field-by-field copy, so edits change the listed guest only once
                // they are saved. Family is still the same object.
                Navigation.PushAsync(new GuestDetail(model));
            }

            // Prevent highlighting
            ((ListView)sender).SelectedItem = null;
        }
        /// <summary>
        /// Regroups with the current GroupBy value.
        /// </summary>
        private void GroupByOnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Sort collection
            SortCollection();
        }
    }
}
