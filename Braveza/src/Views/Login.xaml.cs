/*
 * Shows a login page that either signs in the stored account or creates one. The constructor sets
 * the Logon flag by checking whether any user is stored. That flag drives both validation and the
 * click handler. A successful password logon or account creation offers fingerprint logon once,
 * makes the main page visible and closes this modal. When the page appears, it tries fingerprint
 * authentication first if the user accepted it earlier. The choice is kept in the application's
 * persisted Properties under AppData.Fingerprint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.Fingerprint;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Braveza.Repositories;
using Braveza.Models;
using Braveza.Helpers;

namespace Braveza.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// True when at least one user is stored; it selects between logon mode and create-account
        /// mode in IsValid and ButtonLogonClicked.
        /// </summary>
        public bool Logon { get; set; }
        /// <summary>
        /// Application-wide property bag that persists once SavePropertiesAsync runs, so the
        /// fingerprint choice lasts across restarts.
        /// </summary>
        private IDictionary<string, object> _locallySavedProperties = Xamarin.Forms.Application.Current.Properties;
        public Login()
        {
            InitializeComponent();
            UserRepository userRepository = new UserRepository(AppData.DatabasePath);
            List<User> users = userRepository.GetAll();
            // A null list and an empty list both mean no account exists yet, which switches the
            // page to create-account mode.
            Logon = users != null && users.Count > 0;
            if (!Logon)
            {
                EntryConfirmPassword.IsVisible = true;
                ButtonLogon.Text = "create account";
            }
        }

        private async void ButtonLogonClicked(object sender, EventArgs e)
        {
            string message = IsValid();

            if (string.IsNullOrWhiteSpace(message))
            {
                UserRepository userRepository = new UserRepository(AppData.DatabasePath);
                if (Logon)
                {
                    // Logon mode checks the first stored user, decrypting its stored password with
                    // its stored username and salt and comparing the result with the entered text.
                    User user = userRepository.GetAll().FirstOrDefault();
                    if (Crypto.DecryptAes(user.Password, user.Username, user.SaltKey) == EntryPassword.Text)
                    {
                        // The fingerprint offer runs before the main page is revealed and this
                        // modal is popped, so its alert still shows on this page.
                        await ConfirmFingerPrint();
                        Application.Current.MainPage.IsVisible = true;
                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        await DisplayAlert("braveza", "Incorrect username or password", "OK");
                    }
                }
                else
                {
                    var saltKey = Crypto.CreateSalt(16);
                    // The same trimmed username is used as encryption input and stored as
                    // Username, which is what DecryptAes receives later in logon mode.
                    var encryptedPassword = Crypto.EncryptAes(EntryPassword.Text, EntryUsername.Text.Trim(), saltKey);
                    userRepository.Add(new User() { Username = EntryUsername.Text.Trim(), Password = encryptedPassword, SaltKey = saltKey });
                    await ConfirmFingerPrint();
                    Application.Current.MainPage.IsVisible = true;
                    await Navigation.PopModalAsync();
                }
            }
            else
            {
                await DisplayAlert("braveza", message, "OK");
            }
        }

        private async Task ConfirmFingerPrint()
        {
            // check availability
            var availability = await CrossFingerprint.Current.IsAvailableAsync();
            // IsAvailableAsync must be true first; only then must GetAvailabilityAsync also report
            // Available.
            if (availability)
            {
                availability = await CrossFingerprint.Current.GetAvailabilityAsync() == Plugin.Fingerprint.Abstractions.FingerprintAvailability.Available;
            }

            // Prompts only while the key is absent, so after one answer, accept or cancel, the
            // user is never asked again.
            if (availability && !_locallySavedProperties.ContainsKey(AppData.Fingerprint))
            {
                var accepted = await DisplayAlert("braveza",
                    "You have fingerprint setup on your device.",
                    "User Fingerprint Logon",
                    "Cancel");


                // A two-button DisplayAlert returns true for the accept button and false for
                // Cancel; FingerprintLogon later casts this value to bool.
                _locallySavedProperties.Add(AppData.Fingerprint, accepted);
                await Application.Current.SavePropertiesAsync();
            }
        }

        private async Task<bool> FingerprintLogon()
        {
            // check availability
            var availability = await CrossFingerprint.Current.IsAvailableAsync();
            if (availability)
            {
                availability = await CrossFingerprint.Current.GetAvailabilityAsync() == Plugin.Fingerprint.Abstractions.FingerprintAvailability.Available;
            }

            // Authenticates only when the hardware is available, a choice was stored, and that
            // choice was true.
            if (availability && _locallySavedProperties.ContainsKey(AppData.Fingerprint) && (bool)_locallySavedProperties[AppData.Fingerprint])
            {
                var request = new Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration("Touch your finger!")
                {
                    FallbackTitle = "Use Credentials",
                    UseDialog = true
                };
                // Any result other than Authenticated, such as cancel or the fallback button,
                // returns false so the credential form is used.
                var result = await CrossFingerprint.Current.AuthenticateAsync(request);
                if (result.Authenticated)
                {
                    return true;
                }
            }

            return false;
        }

        private string IsValid()
        {
            // Gathers every failing check, one per line; an empty string means valid, which the
            // click handler tests with IsNullOrWhiteSpace.
            StringBuilder message = new StringBuilder();
            if (Logon)
            {
                if (string.IsNullOrWhiteSpace(EntryUsername.Text))
                {
                    message.AppendLine("Please enter username");
                }

                if (string.IsNullOrWhiteSpace(EntryPassword.Text))
                {
                    message.AppendLine("Please enter password");
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(EntryUsername.Text))
                {
                    message.AppendLine("Please enter username");
                }

                if (string.IsNullOrWhiteSpace(EntryPassword.Text))
                {
                    message.AppendLine("Please enter password");
                }

                if (string.IsNullOrWhiteSpace(EntryConfirmPassword.Text))
                {
                    message.AppendLine("Please confirm password");
                }

                // A mismatch is reported only when both fields are filled, so password "a" with an
                // empty confirmation yields just "Please confirm password".
                if (!string.IsNullOrWhiteSpace(EntryConfirmPassword.Text) &&
                    !string.IsNullOrWhiteSpace(EntryPassword.Text) &&
                    EntryPassword.Text != EntryConfirmPassword.Text)
                {
                    message.AppendLine("Password not matching");
                }
            }

            return message.ToString();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button, so the modal cannot be dismissed
            // this way.
            return true;
        }

        private async void LoginAppearing(object sender, EventArgs e)
        {
            var accepted = await FingerprintLogon();

            if (accepted)
            {
                Application.Current.MainPage.IsVisible = true;
                await Navigation.PopModalAsync();
                return;
            }

            // Reached when fingerprint logon is unavailable, declined or fails, leaving the user
            // at the username entry.
            EntryUsername.Focus();
        }
    }
}
