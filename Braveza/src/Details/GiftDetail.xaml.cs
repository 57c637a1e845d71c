/*
 * A Xamarin.Forms page edits one gift. It exposes the shared family, event and guest lists from
 * AppData and a fixed list of gift types for binding, and holds the gift being edited in
 * SelectedGift. Saving and photo capture both start with IsValid, and go on only when it returns
 * an empty string. Saving hands the gift to the Gifts page and pops this page. Capturing turns a
 * camera or gallery photo into a base64 string stored on the gift through GetStreamFromImage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Braveza.Enums;
using Braveza.Helpers;
using Braveza.Models;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Braveza.Details
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiftDetail : ContentPage
    {
        private List<GiftType> _giftTypes;
        private List<Guest> _guests;
        private List<Event> _events;
        private List<Family> _families;
        private Gift _selectedGift;

        /// <summary>
        /// Each setter calls OnPropertyChanged with no argument, so the caller's property name is
        /// raised and bindings to that property refresh.
        /// </summary>
        public List<GiftType> GiftTypes
        {
            get => _giftTypes;
            set
            {
                _giftTypes = value;
                OnPropertyChanged();
            }
        }
        public List<Guest> Guests
        {
            get => _guests;
            set
            {
                _guests = value;
                OnPropertyChanged();
            }
        }
        public List<Event> Events
        {
            get => _events;
            set
            {
                _events = value;
                OnPropertyChanged();
            }
        }
        public List<Family> Families
        {
            get => _families;
            set
            {
                _families = value;
                OnPropertyChanged();
            }
        }
        public Gift SelectedGift
        {
            get => _selectedGift;
            set
            {
                _selectedGift = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The given gift becomes SelectedGift as is, so edits made through bindings land on that
        /// same object.
        /// </summary>
        public GiftDetail(Gift gift)
        {
            InitializeComponent();
            Families = AppData.Families;
            Events = AppData.Events;
            Guests = AppData.Guests;

            // This order is the order the gift types are offered in; adding a GiftType member
            // means adding it here too.
            GiftTypes = new List<GiftType>
            {
                GiftType.Cash,
                GiftType.Cloths,
                GiftType.Gold,
                GiftType.Silver,
                GiftType.Jewellery,
                GiftType.Showcase,
                GiftType.Electronic,
                GiftType.Toy,
                GiftType.Other
            };
            SelectedGift = gift;
        }

        private async void SaveOnClicked(object sender, EventArgs e)
        {
            var message = IsValid();
            if (string.IsNullOrWhiteSpace(message))
            {
                // The Gifts page is looked for directly on the navigation stack first, then as the
                // Detail of a Dashboard on the stack.
                var giftsPage = Navigation.NavigationStack.FirstOrDefault(x => x is Views.Gifts);
                if (giftsPage == null)
                {
                    var rootPage = Navigation.NavigationStack.FirstOrDefault(x => x is Views.Dashboard) as Views.Dashboard;
                    if (rootPage?.Detail is Views.Gifts)
                    {
                        giftsPage = rootPage.Detail;
                    }
                }

                ((Views.Gifts) giftsPage)?.AddToCollection(SelectedGift);
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("braveza", message, "OK");
                // After the alert lists every failed rule, focus returns to the description entry.
                EntryGiftDescription.Focus();
            }
        }

        private async void ImageCaptureOnTapped(object sender, EventArgs e)
        {
            string message = IsValid();
            if (string.IsNullOrWhiteSpace(message))
            {
                // IsValid has already rejected a gift with neither family nor guest, so at least
                // one of them is set here; the family name wins when both are.
                string fileName = SelectedGift.Family != null ? SelectedGift.Family.FamilyName : SelectedGift.Guest.Name;
                MediaFile file = null;

                // Cancel or dismissing the sheet matches neither case, so file stays null and the
                // method returns below.
                switch (await DisplayActionSheet("braveza", "Cancel", null, "Via Camera", "Via Gallery"))
                {
                    case "Via Camera":
                        await CrossMedia.Current.Initialize();

                        if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                        {
                            await DisplayAlert("No Camera", ":( No camera available.", "OK");
                            return;
                        }

                        // The file name is the family or guest name, a space, an underscore and
                        // the local time as yyyyMMdd_HHmmss; MaxWidthHeight caps the photo at 600
                        // pixels.
                        file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            Directory = "braveza",
                            Name = $"{fileName} _{DateTime.Now:yyyyMMdd_HHmmss}.jpg",
                            SaveToAlbum = false,
                            MaxWidthHeight = 600
                        });
                        break;
                    case "Via Gallery":
                        file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions {MaxWidthHeight = 600});
                        break;
                }

                if (file == null)
                    return;

                // The factory disposes the MediaFile once its stream is opened, leaving the stream
                // to the caller.
                ImageSource imageSource = ImageSource.FromStream(() =>
                {
                    var stream = file.GetStream();
                    file.Dispose();
                    return stream;
                });

                // The stream is copied into memory so the whole image can be turned into one byte
                // array for the base64 string.
                using (var imageStream = await GetStreamFromImage(imageSource))
                using (MemoryStream ms = new MemoryStream())
                {
                    imageStream.CopyTo(ms);
                    SelectedGift.ImageString = Convert.ToBase64String(ms.ToArray());
                }
            }
            else
            {
                await DisplayAlert("braveza", message, "OK");
            }
        }

        /// <summary>
        /// The source is cast to StreamImageSource, the kind built above, and its Stream delegate
        /// is invoked. The outcome of that task is forwarded into a TaskCompletionSource whose
        /// result is returned.
        /// </summary>
        private async Task<Stream> GetStreamFromImage(ImageSource imageSource)
        {
            TaskCompletionSource<Stream> tcs = new TaskCompletionSource<Stream>();

            if (imageSource != null)
            {
                var streamImage = (StreamImageSource) imageSource;
                if (streamImage.Stream != null)
                {
                    await streamImage.Stream(System.Threading.CancellationToken.None).ContinueWith(t =>
                    {
                        // A completed task passes its stream through; any other status sets the
                        // task's exception instead.
                        if (t.Status == TaskStatus.RanToCompletion)
                            tcs.SetResult(t.Result);
                        else
                            tcs.SetException(t.Exception);
                    });
                }
            }

            return tcs.Task.Result;
        }

        /// <summary>
        /// Every failing rule adds its own line, so one alert can list several problems; an empty
        /// string means all rules passed.
        /// </summary>
        private string IsValid()
        {
            var message = new StringBuilder();

            // IsNullOrEmpty lets a whitespace-only description pass this check, and the cash check
            // below then skips it.
            if (string.IsNullOrEmpty(SelectedGift.Description))
            {
                message.AppendLine("Please enter gift description");
            }

            if (SelectedGift.GiftType == null)
            {
                message.AppendLine("Please enter gift type");
            }

            // For cash the description must parse as a non-zero integer. "500" passes, while
            // "500.50", "five" and "0" all leave amount at 0 and add the message.
            if (SelectedGift.GiftType != null && SelectedGift.GiftType == GiftType.Cash &&
                !string.IsNullOrWhiteSpace(SelectedGift.Description))
            {
                int.TryParse(SelectedGift.Description, out var amount);
                if (amount == 0)
                {
                    message.AppendLine("Please enter valid cash amount in description");
                }
            }

            // Either a family or a guest is enough; both may be set.
            if ((SelectedGift.Family == null && SelectedGift.Guest == null))
            {
                message.AppendLine("Please select family or guest");
            }

            if (SelectedGift.Event == null)
            {
                message.AppendLine("Please select event");
            }
            return message.ToString();
        }
    }
}
