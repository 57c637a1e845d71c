// Stand-in for the Android activity of Xamarin.Forms' Android platform: no renderer. It shows an
// Application as the platform does (every page marked as shown, Appearing sent to the pages it
// shows) and prints a line for each page shown. DisplayAlert and DisplayActionSheet are answered
// as the user would, from Answers, else with the cancel button, and printed with their answer.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity
    {
        private static readonly object Subscriber = new object();

        /// <summary>
        /// The buttons the user will press, in turn, on the next alerts and action sheets.
        /// </summary>
        public static Queue<string> Answers { get; } = new Queue<string>();

        protected void LoadApplication(Application application)
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, alert) =>
            {
                var answer = Answer(alert.Cancel, alert.Accept);
                Console.WriteLine($"alert: \"{alert.Title}\" \"{alert.Message?.Trim()}\" [{alert.Accept}|{alert.Cancel}] -> {answer}");
                alert.SetResult(answer != null && answer == alert.Accept);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, sheet) =>
            {
                var answer = Answer(sheet.Cancel, sheet.Buttons.ToArray());
                Console.WriteLine($"action sheet: \"{sheet.Title}\" [{string.Join("|", sheet.Buttons)}|{sheet.Cancel}] -> {answer}");
                sheet.SetResult(answer);
            });

            application.DescendantAdded += (sender, e) => Enable(e.Element);
            application.ModalPushed += (sender, e) =>
            {
                Enable(e.Modal);
                Show(e.Modal);
            };
            Enable(application.MainPage);
            Show(application.MainPage);
        }

        private static string Answer(string cancel, params string[] buttons)
        {
            if (Answers.Count > 0)
            {
                return Answers.Dequeue();
            }
            return cancel ?? buttons.SingleOrDefault(x => x != null);
        }

        /// <summary>
        /// Marks the element and all below it as shown on the platform, and watches the
        /// NavigationPages among them for pushed pages. An element may be reached more than once
        /// (the application reports every descendant of an added page too), so this is idempotent.
        /// </summary>
        private static void Enable(Element root)
        {
            foreach (var element in new[] { root }.Concat(root.Descendants()))
            {
                if (element is VisualElement visualElement)
                {
                    visualElement.IsPlatformEnabled = true;
                }
                if (element is NavigationPage navigationPage)
                {
                    navigationPage.Pushed -= OnPushed;
                    navigationPage.Pushed += OnPushed;
                }
            }
        }

        /// <summary>
        /// A pushed page is already marked as shown: the application reports it as added first.
        /// </summary>
        private static void OnPushed(object sender, NavigationEventArgs e)
        {
            Show(e.Page);
        }

        private static void Show(Page page)
        {
            var shown = (page as NavigationPage)?.CurrentPage ?? page;
            Console.WriteLine($"page: {shown.GetType().Name} \"{shown.Title}\"");
            page.SendAppearing();
        }
    }
}
