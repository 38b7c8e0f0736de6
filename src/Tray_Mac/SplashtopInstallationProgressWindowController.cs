using System;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using NLog;
using AlveNix.Cag.Core.Agent.Splashtop;

namespace Tray_Mac
{
    /// <summary>
    /// A window showing install progress that completes only once. Completion comes from a Complete
    /// or Failed update, the timeout, an explicit MarkComplete, or the user closing it, which
    /// counts as failure.
    /// </summary>
    internal sealed class SplashtopInstallationProgressWindowController : NSWindowController
    {
        private const int InstallationTimeoutMinutes = 10; // 10 minutes timeout

        private readonly NSTextField _headingLabel;
        private readonly NSTextField _descriptionLabel;
        private readonly NSProgressIndicator _progressIndicator;
        private readonly NSTextField _statusLabel;
        private readonly NSTextField _messageLabel;
        private readonly NSTextField _percentLabel;
        private readonly NSTextField _timestampLabel;
        private readonly NSTextField _errorLabel;
        private readonly bool _isClient;

        private Action _onWindowClosed;
        private Action<bool> _onCompletion;
        private bool _completed;
        private System.Timers.Timer _timeoutTimer;

        /// <summary>
        /// The 560 × 140 size is only a starting point. Layout resets the height from its own
        /// computed value.
        /// </summary>
        public SplashtopInstallationProgressWindowController(string title, string description, bool isClient) 
            : base(new NSWindow(new CoreGraphics.CGRect(0, 0, 560, 140),
                NSWindowStyle.Titled | NSWindowStyle.Closable,
                NSBackingStore.Buffered,
                false))
        {
            _isClient = isClient;
            Logger.Info("[Mac Tray Splashtop] Creating progress window controller instance");
            
            // Configure window properties
            Window.Title = title;
            Window.Center();
            // ReleasedWhenClosed is off so the native window stays alive after it closes. This
            // controller still holds it, and the delayed success handler calls PerformClose on it.
            Window.ReleasedWhenClosed = false; // Prevent double-free crash
            Window.Level = NSWindowLevel.Floating; // Keep window above other windows
            Window.MinSize = new CGSize(560, 120);
            Window.TitlebarAppearsTransparent = false;
            Window.TitleVisibility = NSWindowTitleVisibility.Visible;

            // Closing the window before completion counts as a failure. _completed is set first,
            // so a later MarkComplete or timeout does nothing. The close callback runs either way.
            Window.WillClose += (sender, e) =>
            {
                StopTimeoutTimer();
                if (!_completed)
                {
                    _completed = true;
                    Logger.Warn("[Mac Tray Splashtop] Progress window closed by user before completion; invoking failure callback");
                    try
                    {
                        _onCompletion?.Invoke(false);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "[Mac Tray Splashtop] Error invoking completion callback on window close");
                    }
                }
                _onWindowClosed?.Invoke();
            };
            
            // Start timeout timer
            StartTimeoutTimer();
            
            // Initialize content view
            var contentView = new NSView
            {
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
                WantsLayer = true
            };

            // Use a subtle background color
            contentView.Layer.BackgroundColor = NSColor.FromRgb(0.929f, 0.945f, 0.961f).CGColor; // Light gray-blue
            Window.ContentView = contentView;

            _headingLabel = CreateLabel(bold: true, fontSize: 13);
            _headingLabel.StringValue = string.Empty;
            _headingLabel.Hidden = true; // Hide heading - title is redundant since it's in window title bar
            _descriptionLabel = CreateLabel(bold: true, fontSize: 12);
            _descriptionLabel.StringValue = Localization.LocStr("splashtop.progress.status.waiting");
            _descriptionLabel.Hidden = false; // Ensure description is visible
            
            // This frame is replaced in Layout.
            _progressIndicator = new NSProgressIndicator()
            {
                Frame = new CGRect(20, 170, 520, 20),
                MinValue = 0,
                MaxValue = 100,
                Indeterminate = true, // Start with indeterminate mode
                Style = NSProgressIndicatorStyle.Bar,
                UsesThreadedAnimation = true
            };
            
            _progressIndicator.StartAnimation(this); // Start with indetermine animation
            
            _statusLabel = CreateLabel(bold: false, fontSize: 11);
            _statusLabel.StringValue = Localization.LocStr("splashtop.progress.status.waiting");
            
            _percentLabel = CreateLabel(bold: false, fontSize: 11);
            _percentLabel.Alignment = NSTextAlignment.Right;
            _percentLabel.StringValue = string.Empty;
            
            _messageLabel = CreateLabel(bold: false, fontSize: 11);
            _messageLabel.StringValue = string.Empty;
            _messageLabel.Hidden = true; // Hide message by default - only show when there's content
            
            _timestampLabel = CreateLabel(bold: false, fontSize: 10);
            _timestampLabel.TextColor = NSColor.SecondaryLabelColor;
            _timestampLabel.StringValue = string.Empty;
            _timestampLabel.Hidden = true; // Hide by default
            
            _errorLabel = CreateLabel(bold: false, fontSize: 11);
            _errorLabel.TextColor = NSColor.SystemRedColor;
            _errorLabel.StringValue = string.Empty;
            _errorLabel.Hidden = true; // Hide by default

            // Layout must run after every control exists, because it positions each one, adds it
            // as a subview and resizes the window.
            Layout(contentView);
            
            Window.ContentView = contentView;
        }

        /// <summary>
        /// This is called from the constructor, so the countdown starts when the controller is
        /// created, not when the window is shown. AutoReset is off, so it fires at most once.
        /// </summary>
        private void StartTimeoutTimer()
        {
            _timeoutTimer = new System.Timers.Timer();
            // 10 minutes is 600,000 ms.
            _timeoutTimer.Interval = TimeSpan.FromMinutes(InstallationTimeoutMinutes).TotalMilliseconds;
            // Elapsed is raised on a thread-pool thread, which is why HandleTimeout marshals its
            // UI work to the main thread.
            _timeoutTimer.Elapsed += (s, e) => HandleTimeout();
            _timeoutTimer.AutoReset = false;
            _timeoutTimer.Start();
            Logger.Info("[Mac Tray Splashtop] Started installation timeout timer ({0} minutes)", InstallationTimeoutMinutes);
        }

        /// <summary>
        /// _completed is checked again on the main thread, so an update that finished the install
        /// just before the timeout was processed is not overwritten by the timeout error.
        /// </summary>
        private void HandleTimeout()
        {
            StopTimeoutTimer();
            BeginInvokeOnMainThread(() =>
            {
                if (_completed)
                {
                    return;
                }

                Logger.Warn("[Mac Tray Splashtop] Installation timeout reached ({0} minutes)", InstallationTimeoutMinutes);
                // The localized format takes the minute count as {0}, e.g. 10.
                _errorLabel.StringValue = string.Format(Localization.LocStr("splashtop.progress.timeout"), InstallationTimeoutMinutes);
                _errorLabel.Hidden = false;
                MarkComplete(false);
            });
        }

        private void StopTimeoutTimer()
        {
            // Exchange hands the timer to exactly one caller, so the timer thread and the main
            // thread cannot both dispose it. Any later call sees null and does nothing.
            var timer = System.Threading.Interlocked.Exchange(ref _timeoutTimer, null);
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>
        /// This may be called from any thread. A null update is logged and dropped. Updates that
        /// arrive after completion are ignored on the main thread.
        /// </summary>
        public void UpdateProgress(SplashtopProgressUpdate update)
        {
            if (update == null) 
            {
                Logger.Error("[Mac Tray Splashtop] Progress window received null update");
                return;
            }

            Logger.Info("[Mac Tray Splashtop] Progress window updating for progressId={0}, status={1}, percent={2}", 
                update.ProgressId, update.Status, update.PercentComplete.HasValue ? update.PercentComplete.Value.ToString() : "n/a");

            BeginInvokeOnMainThread(() =>
            {
                if (_completed)
                    {
                        Logger.Debug("[Mac Tray Splashtop] Ignoring progress update for already-completed progressId={0}", update.ProgressId);
                    return;
                    }

                    string productName = _isClient
                    ? Localization.LocStr("splashtop.product.name.client")
                    : Localization.LocStr("splashtop.product.name.streamer");

                    string statusMessage;
                    switch (update.Status)
                    {
                        case ProgressStatus.Preparing:
                        statusMessage = string.Format(Localization.LocStr("splashtop.progress.status.preparing"), productName);
                            break;
                        case ProgressStatus.Downloading:
                        statusMessage = string.Format(Localization.LocStr("splashtop.progress.status.downloading"), productName);
                            break;
                        case ProgressStatus.Installing:
                        statusMessage = string.Format(Localization.LocStr("splashtop.progress.status.installing"), productName);
                            break;
                        case ProgressStatus.Configuring:
                        statusMessage = string.Format(Localization.LocStr("splashtop.progress.status.configuring"), productName);
                            break;
                        case ProgressStatus.Complete:
                        statusMessage = string.Format(Localization.LocStr("splashtop.progress.status.ready"), productName);
                            break;
                        case ProgressStatus.Failed:
                        statusMessage = string.Format(Localization.LocStr("splashtop.progress.status.failed.detailed"), productName);
                            break;
                        default:
                            // An unlisted status shows the update's own message, or the product
                            // name when that message is null.
                            statusMessage = update.Message ?? productName;
                            break;
                    }

                    // The status text goes to the description label because Layout hides
                    // _statusLabel.
                    _descriptionLabel.StringValue = statusMessage;
                    
                    if (update.PercentComplete.HasValue)
                    {
                    // Out-of-range values are clamped, e.g. 130 shows as 100% and -5 as 0%.
                    int clamped = Math.Max(0, Math.Min(100, update.PercentComplete.Value));
                        if (_progressIndicator.Indeterminate)
                        {
                            _progressIndicator.StopAnimation(this);
                            _progressIndicator.Indeterminate = false;
                        }
                    _progressIndicator.DoubleValue = clamped;
                    _percentLabel.StringValue = $"{clamped}%";
                    }
                    else
                    {
                        // An update without a percentage returns the bar to indeterminate
                        // animation and clears the percent text.
                        if (!_progressIndicator.Indeterminate)
                        {
                            _progressIndicator.Indeterminate = true;
                        }
                        _progressIndicator.StartAnimation(this);
                    _percentLabel.StringValue = string.Empty;
                    }

                    // Blank or whitespace-only details count as no error and hide the label.
                    if (!String.IsNullOrWhiteSpace(update.ErrorDetails))
                    {
                        _errorLabel.Hidden = false;
                        _errorLabel.StringValue = update.ErrorDetails;
                    }
                    else
                    {
                        _errorLabel.Hidden = true;
                        _errorLabel.StringValue = string.Empty;
                    }

                    // Complete and Failed end the window. Any update after this is ignored.
                    if (update.Status == ProgressStatus.Complete)
                        {
                            MarkComplete(true);
                        }
                    else if (update.Status == ProgressStatus.Failed)
                        {
                            MarkComplete(false);
                    }
                });
        }

        /// <summary>
        /// Only the first call has effect. _completed is set and the timer is stopped on the
        /// calling thread, and the UI changes are queued to the main thread. The bar is filled to
        /// 100% on failure as well as on success.
        /// </summary>
        public void MarkComplete(bool success)
        {
            if (_completed)
            {
                Logger.Debug("[Mac Tray Splashtop] MarkComplete called but already completed, ignoring duplicate");
                return;
            }

            _completed = true;
            StopTimeoutTimer();
            Logger.Info(success ? "[Mac Tray Splashtop] Progress window marking completion" : "[Mac Tray Splashtop] Progress window marking failure");
            BeginInvokeOnMainThread(() =>
            {
                _progressIndicator.StopAnimation(this);
                _progressIndicator.Indeterminate = false;
                _progressIndicator.DoubleValue = 100;
                _percentLabel.StringValue = "100%";

                // On success, the completion callback runs after 1.5 seconds and before
                // PerformClose. WillClose then sees _completed and does not also report a failure.
                if (success)
                {
                    _statusLabel.StringValue = Localization.LocStr("splashtop.progress.status.completed");
                    
                    // Show success message briefly, then close
                    Task.Delay(1500).ContinueWith(_ =>
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            Logger.Info("[Mac Tray Splashtop] Auto-closing progress window after successful completion (1.5s delay elapsed)");
                            try
                            {
                                _onCompletion?.Invoke(true);
                                Logger.Debug("[Mac Tray Splashtop] Completion callback invoked successfully");
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, "[Mac Tray Splashtop] Error invoking completion callback");
                            }

                            try
                            {
                                Window?.PerformClose(this);
                                Logger.Debug("[Mac Tray Splashtop] Progress window closed successfully");
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex, "[Mac Tray Splashtop] Error closing progress window");
                            }
                        });
                    });
                }
                else
                {
                    // A failure leaves the window open so the error stays visible. The callback
                    // fires now, and a later user close does not fire it again because _completed
                    // is already set.
                    Logger.Warn("[Mac Tray Splashtop] Installation failed");
                    _statusLabel.StringValue = Localization.LocStr("splashtop.progress.status.failed");
                    
                    // For failures, don't auto-close - let user see the error
                    try
                    {
                        _onCompletion?.Invoke(false);
                        Logger.Debug("[Mac Tray Splashtop] Failure completion callback invoked");
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "[Mac Tray Splashtop] Error invoking failure completion callback");
                    }
                }
            });
        }

        /// <summary>
        /// AppKit frames have a bottom-left origin, so rows are placed top-down from the content
        /// height by subtracting each row's height.
        /// </summary>
        private void Layout(NSView contentView)
        {
            // Ultra-compact layout - single line per element, minimal spacing
            var margin = 12f;
            var verticalSpacing = 8f; // Reduced from 12f
            var tightSpacing = 10f; // Spacing between progress bar and text
            // 560 - 2 × 12 = 536, the window width less both margins.
            var labelWidth = 560f - margin * 2;
            
            // Calculate total height - minimal spacing
            var totalHeight = margin;
            var lineHeight = 20f; // Reduced from 24f
            
            // Progress indicator (very thin - 18px) - tight spacing below it
            // Frame is bottom-up, so start from bottom and work up
            _progressIndicator.Frame = new CGRect(margin, 0, labelWidth, 18);
            totalHeight += 18 + tightSpacing + 1; // 18px + tight spacing + 1px
            
            // Status row (empty, matches percentage height - 20px) - spacing below it
            totalHeight += lineHeight + verticalSpacing;
            _statusLabel.Frame = new CGRect(margin, 0, labelWidth - 120, 20);
            _percentLabel.Frame = new CGRect(380, 0, 160, 20);
            totalHeight += 20;
            
            // Message (hidden, but keep frame)
            _messageLabel.Frame = new CGRect(margin, 0, labelWidth, 40);
            _timestampLabel.Frame = new CGRect(margin, 0, labelWidth, 18);
            
            // Error (hidden, frame only)
            _errorLabel.Frame = new CGRect(margin, 0, labelWidth, 32);
            
            // Calculate minimal height
            var heightWithoutError = lineHeight + verticalSpacing + 18 + 8 + 32 + margin * 2;

            // Set initial contentView frame
            contentView.Frame = new CGRect(0, 0, 560, heightWithoutError);

            // Work from top of contentView (which in AppKit is Y = contentView.Height)
            var currentY = contentView.Frame.Height - margin;

            // Description at top
            _descriptionLabel.Frame = new CGRect(margin, currentY - lineHeight, labelWidth, lineHeight);
            // With a content height of 110, currentY starts at 98. The description spans y 78–98,
            // and currentY drops to 70, so the bar spans 52–70.
            currentY -= (lineHeight + verticalSpacing);

            // Progress bar - position directly below description
            // Frame positioning: Y is the bottom edge of the frame, so to position at currentY we use currentY - height
            _progressIndicator.Frame = new CGRect(margin, currentY - 18, labelWidth, 18);
            // 26 is the 18 px bar plus an 8 px gap.
            currentY -= 26;

            // Status row (empty, matches percentage height)
            _percentLabel.Frame = new CGRect(labelWidth - 60 + margin, currentY + 8, 60, 18);
            _statusLabel.Frame = new CGRect(margin, currentY - 20, labelWidth - 120, 20);
            // _statusLabel is still written by MarkComplete but stays hidden.
            _statusLabel.Hidden = true; // Hide status - progress bar already shows this

            // Error label - move before timestamp/message
            _errorLabel.Frame = new CGRect(margin, currentY - 32, labelWidth, 32);
            currentY -= 32;

            // Message - hide it since StatusMessage just repeats what's already shown elsewhere
            _messageLabel.Frame = new CGRect(margin, currentY - 40, labelWidth, 40);
            _timestampLabel.Frame = new CGRect(margin, currentY - 18, labelWidth, 18);
            
            // The heading has zero height and is hidden, so it takes no space.
            _headingLabel.Frame = new CGRect(margin, 0, labelWidth, 0);

            // Sibling subviews draw in the order they were added, so later labels sit above
            // earlier ones where frames overlap.
            contentView.AddSubview(_headingLabel);
            contentView.AddSubview(_descriptionLabel);
            contentView.AddSubview(_progressIndicator);
            contentView.AddSubview(_statusLabel);
            contentView.AddSubview(_percentLabel);
            contentView.AddSubview(_messageLabel);
            contentView.AddSubview(_timestampLabel);
            contentView.AddSubview(_errorLabel);

            // Window needs to account for title bar (~28px) - maintain top edge position
            var currentWindowFrame = Window.Frame;
            // This is a fixed estimate, not a measured title bar height.
            var titleBarHeight = 28f;
            var adjustedHeight = heightWithoutError + titleBarHeight;
            // The window origin is its bottom edge, so lowering Y by the growth keeps the top edge
            // still; growing by 20 lowers Y by 20.
            var heightDiff = adjustedHeight - currentWindowFrame.Height;
            var newWindowFrame = new CGRect(
                currentWindowFrame.X,
                currentWindowFrame.Y - heightDiff, // Lower Y position to keep top edge aligned
                currentWindowFrame.Width,
                adjustedHeight
            );
            Window.SetFrame(newWindowFrame, true);
        }

        /// <summary>
        /// Defaults to 13 pt.
        /// </summary>
        private static NSTextField CreateLabel(bool bold = false)
        {
            return CreateLabel(bold, 13);
        }

        /// <summary>
        /// Builds a read-only, transparent, word-wrapping label for this window.
        /// </summary>
        private static NSTextField CreateLabel(bool bold, nfloat fontSize)
        {
            var label = new NSTextField
            {
                Editable = false,
                Bordered = false,
                Selectable = false,
                DrawsBackground = false,
                Font = bold ? NSFont.BoldSystemFontOfSize(fontSize) : NSFont.SystemFontOfSize(fontSize),
                TextColor = NSColor.LabelColor // Ensures readable text in both light and dark mode
            };

            label.LineBreakMode = NSLineBreakMode.ByWordWrapping;
            label.Cell.Wraps = true;
            label.Cell.UsesSingleLineMode = false;

            return label;
        }

        /// <summary>
        /// Setting this replaces any earlier callback. The timer is already running, so a window
        /// closed before this is set calls nothing.
        /// </summary>
        internal void SetCloseCallback(Action onClosed)
        {
            _onWindowClosed = onClosed;
        }

        /// <summary>
        /// This is invoked at most once, with true or false. Nothing is called if completion
        /// happens before it is set.
        /// </summary>
        internal void SetCompletionCallback(Action<bool> onCompletion)
        {
            _onCompletion = onCompletion;
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
