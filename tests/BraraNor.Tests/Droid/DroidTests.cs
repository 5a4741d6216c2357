using System;
using System.IO;
using System.Threading.Tasks;
using AndroidDevice;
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
            DependencyService.RegisterSingleton<BraraNor.Logging.ILog>(platformLog);
            try
            {
                File.WriteAllText(platformLog.GetLogFile(), new string('a', BraraNor.Logging.Log.Instance.MaxFileSize));

                await BraraNor.Logging.Log.Instance.Write("the newest line");

                var text = System.Text.Encoding.UTF8.GetString(platformLog.GetLogFileBytes());
                Assert.Equal(BraraNor.Logging.Log.Instance.MaxFileSize / 2, text.Length);
                Assert.EndsWith(" the newest line" + Environment.NewLine, text);
            }
            finally
            {
                DependencyService.Register<BraraNor.Logging.ILog, Log>();
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void OpenIssuesNotification_Tapped_OpensTheOpenIssuesPage()
        {
            using var device = DeviceSession.Start(null);
            device.Run("back");

            MainThread.Invoke(() => MainThread.Run(() => DependencyService.Get<ILocalNotifications>().SendLocalNotification(
                "Open issues downloaded", string.Empty, "Your open issues are up to date.", 1, "open-issues")));
            var screen = device.Run("wait 0");
            Assert.Contains("notification 1000: Open issues downloaded: Your open issues are up to date.", screen);
            Assert.DoesNotContain("[OpenIssuesListPage]", screen);

            screen = device.Run("tap Open issues downloaded");
            Assert.Contains("=== page: Open Issues [OpenIssuesListPage] (top)", screen);
            Assert.DoesNotContain("notification 1000", screen);
        }

        [Fact]
        public void GestureButton_LongPressRunsItsCommand_LinkButtonIsCutAtItsMode()
        {
            using var device = DeviceSession.Start(null);
            object pressed = null;
            var page = new ContentPage
            {
                Content = new StackLayout
                {
                    Children =
                    {
                        new GestureButton { Text = "Safe", LongPressCommand = new Command<object>(p => pressed = p), LongPressCommandParameter = 3 },
                        new LinkButton { Text = "Bridge deck, north span, east walkway", TruncateMode = TruncateMode.TruncateHead },
                        new Button { Text = "Plain" },
                    },
                },
            };
            MainThread.Invoke(() => MainThread.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(page)));

            var screen = device.Run("longpress Safe");
            Assert.Equal(3, pressed);
            Assert.Contains("[Bridge deck, north span, east walkway] (one line, cut at the start)", screen);
            Assert.Throws<DeviceCommandException>(() => device.Run("longpress Plain"));
        }
    }
}
