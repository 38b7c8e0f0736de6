/*
 * Drives the Splashtop window through MainClass.Start and HandleLine as the input loop would, but
 * synchronously on the test thread. The tests read the outcome from the content view's subviews by
 * index and from the completion callback. Each test calls Init first, so each gets a fresh
 * application whose Run waits for that test's own Terminate.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppKit;
using Tray_Mac;
using Xunit;

// NSApplication.SharedApplication is one for all the tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UnitTests
{
    public class SplashtopInstallationProgressWindowControllerTests
    {
        /// <summary>
        /// These are positions in the content view's Subviews array. They follow the order in which
        /// the views were added, so reordering the window's views breaks these tests.
        /// </summary>
        private const int Description = 1, Bar = 2, Percent = 4, Error = 7;
        private readonly List<bool> _results = new List<bool>();

        private SplashtopInstallationProgressWindowController Start(string job)
        {
            NSApplication.Init();
            var controller = (SplashtopInstallationProgressWindowController)MainClass.Start(job);
            // _results collects every success value the controller reports, so a test can tell a
            // single report from a repeated one.
            controller.SetCompletionCallback(_results.Add);
            return controller;
        }

        private static void Input(NSWindowController controller, params string[] lines)
        {
            foreach (var line in lines)
                MainClass.HandleLine(controller, "progress-1", line);
        }

        private static string Label(NSWindowController controller, int index)
        {
            return ((NSTextField)controller.Window.ContentView.Subviews[index]).StringValue;
        }

        /// <summary>
        /// Run returns only after Terminate. Waiting up to 5 seconds on another thread turns a
        /// missing Terminate into false instead of a hung test.
        /// </summary>
        internal static bool Terminated()
        {
            return Task.Run(() => NSApplication.SharedApplication.Run()).Wait(5000);
        }

        [Fact]
        public void UpdatesEndingInCompleteReportSuccessAndCloseTheWindow()
        {
            var controller = Start("splashtop client");
            // Each line parses to a status and a percent; for example, "Downloading 40" gives
            // Downloading at 40. Complete is expected to report true once and close the window,
            // which terminates the application.
            Input(controller, "Preparing", "Downloading 40", "Installing 80", "Complete 100");
            Assert.Equal("Splashtop client app is ready.", Label(controller, Description));
            Assert.True(Terminated());
            Assert.Equal(new[] { true }, _results);
        }

        [Fact]
        public void FailureReportsFalseAtOnceShowsTheErrorAndIgnoresLaterUpdates()
        {
            var controller = Start("splashtop streamer");
            // The update after Failed must change nothing: the results still hold one false and
            // the labels keep the failure.
            Input(controller, "Downloading 30", "Failed 50 Disk is full", "Downloading 70");
            Assert.Equal(new[] { false }, _results);
            Assert.Equal("Disk is full", Label(controller, Error));
            Assert.False(controller.Window.ContentView.Subviews[Error].Hidden);
            Assert.Equal("The installation of Splashtop Streamer failed.", Label(controller, Description));
            Assert.Equal("100%", Label(controller, Percent));
            Assert.True(controller.Window.IsVisible);

            // After a failure the window stays open until "close", and closing must not report a
            // second result.
            Input(controller, "close");
            Assert.Equal(new[] { false }, _results);
            Assert.True(Terminated());
        }

        [Fact]
        public void ClosingBeforeCompletionReportsFalse()
        {
            var controller = Start("splashtop client");
            Input(controller, "Downloading 30", "close");
            Assert.Equal(new[] { false }, _results);
            Assert.False(controller.Window.IsVisible);
            Assert.True(Terminated());
        }

        [Fact]
        public void PercentPast100ShowsFullNoneMakesTheBarIndeterminateAndOtherLinesAreIgnored()
        {
            var controller = Start("splashtop streamer");
            var bar = (NSProgressIndicator)controller.Window.ContentView.Subviews[Bar];
            // The lowercase status is accepted, and 150 parses as the percent; the window is
            // expected to show it capped at 100.
            Input(controller, "downloading 150");
            Assert.Equal("100%", Label(controller, Percent));
            Assert.False(bar.Indeterminate);
            Assert.Equal(100, bar.DoubleValue);

            // With no percent the update carries null, which is expected to make the bar
            // indeterminate and clear the percent label.
            Input(controller, "Installing");
            Assert.True(bar.Indeterminate);
            Assert.Equal(string.Empty, Label(controller, Percent));
            Assert.Equal("Installing Splashtop Streamer...", Label(controller, Description));

            // "Unknown 20" and the empty line both parse to null, and neither may change the text
            // or report a result.
            Input(controller, "Unknown 20", string.Empty);
            Assert.Equal("Installing Splashtop Streamer...", Label(controller, Description));
            Assert.Empty(_results);
        }
    }
}
