/*
 * Shows families grouped by the first letter of their name, with a count label. The page copies
 * AppData.Families into Items, and SortCollection rebuilds the groups and count from Items after
 * every change. AddToCollection saves a family through App.FamilyRepository, puts it into Items,
 * writes the list back to AppData.Families, then regroups.
 */
using Braveza.Helpers;
using Braveza.Details;
using Braveza.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Families : ContentPage
    {
        private ObservableCollection<GroupingCollection<string, Family>> _itemsGrouped;

        public ObservableCollection<Family> Items { get; set; }

        public ObservableCollection<GroupingCollection<string, Family>> ItemsGrouped
        {
            get => _itemsGrouped;
            set
            {
                _itemsGrouped = value;
                // Sends a change notice so bindings pick up the new collection, because
                // SortCollection replaces ItemsGrouped rather than changing it in place.
                OnPropertyChanged("ItemsGrouped");
            }
        }

        public Families()
        {
            InitializeComponent();

            Items = new ObservableCollection<Family>(AppData.Families);
            SortCollection();
        }

        private void SortCollection()
        {
            // Sorting before grouping keeps groups and their members in name order: "Baker",
            // "Adams", "Allen" gives A (Adams, Allen) then B (Baker).
            var sortedItems = from item in Items
                              orderby item.FamilyName
                              group item by item.FamilyName[0].ToString() into itemGroup
                              select new GroupingCollection<string, Family>(itemGroup.Key, itemGroup);

            ItemsGrouped = new ObservableCollection<GroupingCollection<string, Family>>(sortedItems);

            LabelCount.Text = Items.Count == 1 ? $"{Items.Count} family" : $"{Items.Count} families";
        }

        public void AddToCollection(Family selectedFamily)
        {
            // An Id above zero marks a stored family; its old entry is removed before the updated
            // one is appended, so it is not listed twice.
            if (selectedFamily.Id > 0)
            {
                var existingItem = Items.FirstOrDefault(x => x.Id == selectedFamily.Id);

                if (existingItem != null)
                {
                    Items.Remove(existingItem);
                }
                App.FamilyRepository.Update(selectedFamily);
            }
            else
            {
                App.FamilyRepository.Add(selectedFamily);
            }

            Items.Add(selectedFamily);

            AppData.Families = Items.ToList();

            SortCollection();
        }

        void AddFamilyOnClicked(object sender, EventArgs e)
        {
            var item = new Family();

            Navigation.PushAsync(new FamilyDetail(item));
        }

        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Passes a copy, so edits on the detail page leave the listed item unchanged until
            // AddToCollection replaces it.
            if (e.Item is Family selectedItem)
                Navigation.PushAsync(new FamilyDetail(new Family
                {
                    Description = selectedItem.Description,
                    Id = selectedItem.Id,
                    FamilyName = selectedItem.FamilyName
                }));

            // Remove highlight
            ((ListView)sender).SelectedItem = null;
        }
    }
}
