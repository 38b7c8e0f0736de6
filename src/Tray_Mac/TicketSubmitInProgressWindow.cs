/*
 * Shows a window telling the user that a ticket submission is under way, with a branding logo, a
 * localized status text, a progress bar and a close button. When the nib loads, AwakeFromNib fills
 * in the logo and texts and hooks window closing to dispose the window. Callers replace the text
 * through Content and show or hide the animated bar with the start and stop methods. Outlets are
 * connected only during nib loading, so these members need the window to be loaded first.
 */
using System;
using AppKit;
using Foundation;
using ImageManipulation = AlveNix.Cag.Core.ImageManipulation;

namespace Tray_Mac
{
	[Register("TicketSubmitInProgressWindow")]
	public class TicketSubmitInProgressWindow : NSWindow
	{
        /// <summary>
        /// Field initializers run in the constructor, so the brand resources are read before
        /// AwakeFromNib asks for PrimaryLogo.
        /// </summary>
        private AlveNix.Cag.Core.Agent.UIBrand branding = new AlveNix.Cag.Core.Agent.UIBrand(AlveNix.Cag.Core.Agent.Environment.GetBrandDir());

        /// <summary>
        /// This property is write-only; setting it overwrites the label, including the default
        /// progress text set in AwakeFromNib.
        /// </summary>
        public string Content
        {
            set { contentLabel.StringValue = value; }
        }

        /// <summary>
        /// The bar is unhidden before it starts so the animation is visible;
        /// StopProgressBarAnimation hides it again and stops it.
        /// </summary>
        public void StartProgressBarAnimation()
        {
            progressBar.Hidden = false;
            progressBar.StartAnimation(this);
        }

        public void StopProgressBarAnimation()
        {
            progressBar.Hidden = true;
            progressBar.StopAnimation(this);
        }

		public TicketSubmitInProgressWindow (IntPtr handle) : base (handle)
		{
		}

        [Export("initWithCoder:")]
        public TicketSubmitInProgressWindow(NSCoder coder) : base(coder)
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // A null branding object or a null logo skips the image block and leaves the image
            // view empty.
            var logo = branding?.PrimaryLogo;

            if (logo != null)
            {
                // The pool frees autoreleased objects made during the conversion as soon as the
                // block ends.
                using (new NSAutoreleasePool())
                {
                    brandingLogo.Image = ImageManipulation.ImageToNSImage(logo, logo.Width, logo.Height);
                    // Only the converted NSImage is kept, so the source logo is disposed here.
                    logo.Dispose();
                    // With CacheMode set to Never, AppKit does not keep a cached representation of
                    // the image.
                    brandingLogo.Image.CacheMode = NSImageCacheMode.Never;
                }
            }

            // Scaling is set even when no logo was loaded, so any image shown fills the view and
            // keeps its aspect ratio.
            brandingLogo.ImageScaling = NSImageScale.ProportionallyUpOrDown;

            btnClose.Title = Localization.LocStr("generic.close");

            contentLabel.StringValue = Localization.LocStr("ticket.submit.progress");

            // On closing, the window disposes its managed wrapper and then forces a garbage
            // collection.
            WillClose += (sender, args) =>
            {
                Dispose();
                GC.Collect();
            };
        }

        #region Outlets
        [Outlet]
        NSTextField contentLabel { get; set; }
        [Outlet]
        NSButton btnClose { get; set; }
        [Outlet]
        NSImageView brandingLogo { get; set; }
        [Outlet]
        NSProgressIndicator progressBar { get; set; }
        #endregion

        #region Actions

        /// <summary>
        /// Close raises WillClose, which runs the disposal handler registered in AwakeFromNib.
        /// </summary>
        [Action("btnCloseAct:")]
        void btnCloseAct(Foundation.NSObject sender)
        {
            this.Close();
        }
        #endregion

        void ReleaseDesignerOutlets()
        {
            if (contentLabel != null) {
                contentLabel.Dispose ();
                contentLabel = null;
            }

            if (btnClose != null) {
                btnClose.Dispose ();
                btnClose = null;
            }

            if (brandingLogo != null) {
                brandingLogo.Dispose ();
                brandingLogo = null;
            }

            if (progressBar != null) {
                progressBar.Dispose ();
                progressBar = null;
            }
        }
	}
}
