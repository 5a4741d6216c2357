/*
 * Runs the Android head's implementations: the platform log and its size cap, a local notification
 * that opens its page when tapped, and the custom button renderers. The log test needs only
 * TestApp.Start and its folder. The other tests drive a DeviceSession by text commands and assert
 * on the screen text that Run returns, queuing UI work through MainThread.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AndroidDevice;
using BraraNor.Droid.CustomRenderers;
using BraraNor.Droid.Implementations;
using BraraNor.Interfaces;
using BraraNor.Tests.Core;
using BraraNor.View.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BraraNor.Tests.Droid
{
    /// <summary>
    /// The Android head's services and renderers as they run on the device stand-in.
    /// </summary>
    public class DroidTests
    {
        [Fact]
        public async Task Log_PastItsMaximum_KeepsTheNewerHalfEndingWithTheLastLine()
        {
            var home = TestApp.Start();
            var platformLog = new Log();
            // Registered as the one instance, so the shared Log writes through it and the test can
            // read its file.
            DependencyService.RegisterSingleton<BraraNor.Logging.ILog>(platformLog);
            try
            {
                // Fills the file exactly to the maximum, so the next write goes past it.
                File.WriteAllText(platformLog.GetLogFile(), new string('a', BraraNor.Logging.Log.Instance.MaxFileSize));

                await BraraNor.Logging.Log.Instance.Write("the newest line");

                var text = System.Text.Encoding.UTF8.GetString(platformLog.GetLogFileBytes());
                // After trimming, exactly half the maximum is kept.
                Assert.Equal(BraraNor.Logging.Log.Instance.MaxFileSize / 2, text.Length);
                // The kept half ends with the new line, and the leading space shows that the line
                // carries text before the message.
                Assert.EndsWith(" the newest line" + Environment.NewLine, text);
            }
            finally
            {
                // Puts back a type registration in place of the instance, then removes the folder.
                DependencyService.Register<BraraNor.Logging.ILog, Log>();
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void OpenIssuesNotification_Tapped_OpensTheOpenIssuesPage()
        {
            using var device = DeviceSession.Start(null);
            device.Run("back");

            // The notification of another category, left untapped, does not take the place of this one's.
            MainThread.Invoke(() => MainThread.Run(() => DependencyService.Get<ILocalNotifications>().SendLocalNotification(
                "Reminder", string.Empty, "Check the site.", 1, "other")));
            MainThread.Invoke(() => MainThread.Run(() => DependencyService.Get<ILocalNotifications>().SendLocalNotification(
                "Open issues downloaded", string.Empty, "Your open issues are up to date.", 1, "open-issues")));
            var screen = device.Run("wait 0");
            Assert.Contains("notification 1000: Open issues downloaded: Your open issues are up to date.", screen);
            // Sending the notification alone does not open the page.
            Assert.DoesNotContain("[OpenIssuesListPage]", screen);

            screen = device.Run("tap Open issues downloaded");
            Assert.Contains("=== page: Open Issues [OpenIssuesListPage] (top)", screen);
            // Tapping opens the page and removes the notification.
            Assert.DoesNotContain("notification 1000", screen);
        }

        [Fact]
        public void GestureButton_LongPressRunsItsCommand_LinkButtonIsCutAtItsMode_ButtonBorderIsRoundAndOutlined()
        {
            using var device = DeviceSession.Start(null);
            object pressed = null;
            var border = new ButtonBorder { Text = "QR", IsBorder = true };
            var page = new ContentPage
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        new GestureButton { Text = "Safe", LongPressCommand = new Command<object>(p => pressed = p), LongPressCommandParameter = 3 },
                        new LinkButton { Text = "Bridge deck, north span, east walkway", TruncateMode = TruncateMode.TruncateHead },
                        new Button { Text = "Plain" },
                        border,
                    },
                },
            };
            // The page is pushed modally over the app's main page, so the session's screen shows
            // these buttons.
            MainThread.Invoke(() => MainThread.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page)));

            var screen = device.Run("longpress Safe");
            // The long press passed the command parameter 3.
            Assert.Equal(3, pressed);
            Assert.Contains("[Bridge deck, north span, east walkway] (one line, cut at the start)", screen);
            // A plain Button has no long press for the session to perform, so the command fails.
            Assert.Throws<DeviceCommandException>(() => device.Run("longpress Plain"));

            var outline = MainThread.Invoke(() => (ButtonBorderRenderer)Platform.GetRenderer(border));
            var background = Assert.IsType<Android.Graphics.Drawables.GradientDrawable>(outline.Control.Background);
            // The outline has a stroke of 2 and a corner radius of half the control's width, which
            // makes the ends fully round.
            Assert.Equal((2, outline.Control.Width / 2), (background.StrokeWidth, (int)background.CornerRadius));
            // A width above zero keeps the radius check from passing merely as 0 equals 0.
            Assert.True(outline.Control.Width > 0);

            // A renderer given another button runs only that button's command.
            var renderer = new GestureButtonRenderer(Android.App.Application.Context);
            var ran = new System.Collections.Generic.List<object>();
            MainThread.Invoke(() => MainThread.Run(() =>
            {
                renderer.SetElement(new GestureButton { LongPressCommand = new Command<object>(ran.Add), LongPressCommandParameter = 4 });
                renderer.SetElement(new GestureButton { LongPressCommand = new Command<object>(ran.Add), LongPressCommandParameter = 5 });
                // The element is set twice, then the control is long-clicked once.
                renderer.Control.PerformLongClick();
            }));
            // Only parameter 5 ran, so replacing the element drops the first button's command.
            Assert.Equal(new object[] { 5 }, ran);
        }
    }
}
