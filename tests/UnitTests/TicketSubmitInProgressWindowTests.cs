/*
 * Checks the ticket window that Start loads from its nib: its first text and Close button, closing
 * through that button, the brand logo, and an answer line that replaces the text and hides the
 * bar.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using AppKit;
using Tray_Mac;
using Xunit;

namespace UnitTests
{
    public class TicketSubmitInProgressWindowTests
    {
        private static TicketSubmitInProgressWindowController Start()
        {
            NSApplication.Init();
            return (TicketSubmitInProgressWindowController)MainClass.Start("ticket");
        }

        private static T View<T>(NSWindowController controller)
        {
            // Single throws when the content view holds none or more than one view of type T, so
            // each lookup also checks there is exactly one.
            return controller.Window.ContentView.Subviews.OfType<T>().Single();
        }

        [Fact]
        public void OpensFromTheNibAndItsCloseButtonClosesIt()
        {
            var controller = Start();
            Assert.True(controller.Window.IsVisible);
            Assert.Equal("Your ticket is being submitted, please wait...", View<NSTextField>(controller).StringValue);
            var close = View<NSButton>(controller);
            Assert.Equal("Close", close.Title);

            // In the stub, PerformClick raises Activated, which the nib loader wired to the
            // controller's action method; closing must also terminate the application.
            close.PerformClick(close);
            Assert.False(controller.Window.IsVisible);
            Assert.True(SplashtopInstallationProgressWindowControllerTests.Terminated());
        }

        [Fact]
        public void ShowsTheBrandLogoOnlyWhereThereIsOne()
        {
            var logo = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Brand", "PrimaryLogo.png");
            // Writes a 30 by 20 PNG where the brand logo is looked up. The finally block deletes
            // it even if an assertion fails, so the last check sees no logo.
            Directory.CreateDirectory(Path.GetDirectoryName(logo));
            using (var bitmap = new Bitmap(30, 20))
                bitmap.Save(logo, ImageFormat.Png);
            try
            {
                var image = View<NSImageView>(Start()).Image;
                Assert.Equal(30, (double)image.Size.Width);
                Assert.Equal(20, (double)image.Size.Height);
            }
            finally
            {
                File.Delete(logo);
            }

            Assert.Null(View<NSImageView>(Start()).Image);
        }

        [Fact]
        public void AnAnswerBecomesTheTextAndHidesTheBar()
        {
            var controller = Start();
            var bar = View<NSProgressIndicator>(controller);
            Assert.False(bar.Hidden);

            MainClass.HandleLine(controller, null, "Ticket 1234 submitted");
            Assert.Equal("Ticket 1234 submitted", View<NSTextField>(controller).StringValue);
            Assert.True(bar.Hidden);
        }
    }
}
