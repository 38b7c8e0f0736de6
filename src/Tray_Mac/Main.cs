/*
 * Runs a small macOS window process that is driven by standard input. The arguments choose either
 * a Splashtop installation progress window or a ticket-submission window, and each input line then
 * updates or closes that window. A background thread reads the lines and queues each one to the
 * main thread, where HandleLine acts on the controller that Start returned. Start hooks Terminate
 * to the window's closing, and Terminate ends the blocking Run at the end of Main. One progress id
 * is made per run and is stamped on every parsed update.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using AppKit;
using NLog;
using AlveNix.Cag.Core.Agent.Splashtop;

namespace Tray_Mac
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            // The arguments are joined with single spaces, so "splashtop client" works as two
            // arguments or as one quoted argument. Any other case, spacing or extra word prints
            // the usage text instead.
            var job = string.Join(" ", args);
            if (job != "splashtop client" && job != "splashtop streamer" && job != "ticket")
            {
                Console.WriteLine("Usage: Tray_Mac.exe splashtop client|streamer, or Tray_Mac.exe ticket; one progress line at a time on standard input");
                return;
            }

            // Init must come before Start, because Start makes the window controllers.
            NSApplication.Init();
            var controller = Start(job);
            var progressId = Guid.NewGuid().ToString();
            // Console.ReadLine blocks, so reading runs on a background thread that does not keep
            // the process alive. The loop ends at end of input (null) without closing the window.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    // line is one variable shared by every pass of the loop. The copy gives each
                    // queued action its own text, which the next ReadLine could otherwise replace
                    // before the action runs.
                    var next = line;
                    NSApplication.SharedApplication.BeginInvokeOnMainThread(() => HandleLine(controller, progressId, next));
                }
            }) { IsBackground = true }.Start();
            // Run blocks the main thread and runs the queued actions until Terminate is called.
            NSApplication.SharedApplication.Run();
        }

        // Shows the job's window; the application terminates when it closes.
        internal static NSWindowController Start(string job)
        {
            NSWindowController controller;
            if (job == "ticket")
            {
                var ticket = new TicketSubmitInProgressWindowController();
                ticket.Window.WillClose += (sender, e) => NSApplication.SharedApplication.Terminate(ticket);
                ticket.Window.StartProgressBarAnimation();
                controller = ticket;
            }
            else
            {
                var splashtop = new SplashtopInstallationProgressWindowController(Localization.LocStr("splashtop.install.title"),
                    Localization.LocStr("splashtop.install.description"), job == "splashtop client");
                splashtop.SetCompletionCallback(success => Logger.Info("[Mac Tray Splashtop] Installation finished: success={0}", success));
                splashtop.SetCloseCallback(() => NSApplication.SharedApplication.Terminate(splashtop));
                controller = splashtop;
            }

            controller.ShowWindow(controller);
            return controller;
        }

        // A line of input: close, the ticket's answer, or a progress update "<status> [<percent>] [<error details>]".
        internal static void HandleLine(NSWindowController controller, string progressId, string line)
        {
            // ticket is null for a Splashtop controller. "close" is checked first, so it closes
            // either kind of window and never becomes ticket text or a parsed update.
            var ticket = controller as TicketSubmitInProgressWindowController;
            if (line == "close")
            {
                controller.Window.PerformClose(controller);
            }
            else if (ticket != null)
            {
                // Any other line is the ticket's answer: it replaces the text and stops the bar,
                // and a later line replaces the text again.
                ticket.Window.Content = line;
                ticket.Window.StopProgressBarAnimation();
            }
            else
            {
                ((SplashtopInstallationProgressWindowController)controller).UpdateProgress(ParseUpdate(progressId, line));
            }
        }

        private static SplashtopProgressUpdate ParseUpdate(string progressId, string line)
        {
            // The pattern is a status word, then an optional percent of 1 to 9 digits, then the
            // rest as error details. For example, "Failed 50 Disk is full" gives Failed, 50 and
            // "Disk is full". A 10-digit number cannot fill the percent group, so "Downloading
            // 1234567890" gives no percent and "1234567890" as the error details. An empty line
            // does not match, which leaves group 1 empty.
            var match = Regex.Match(line.Trim(), @"^(\w+)(?:\s+(\d{1,9}))?(?:\s+(.+))?$");
            // The first group is matched case-insensitively against the enum's names, so
            // "downloading" finds Downloading. A number such as "3", which Enum.Parse alone would
            // accept, finds no name, and an empty group finds none either, so both give null.
            var status = Array.Find(Enum.GetNames(typeof(ProgressStatus)), name => name.Equals(match.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
            if (status == null)
                return null;

            return new SplashtopProgressUpdate
            {
                ProgressId = progressId,
                Status = (ProgressStatus)Enum.Parse(typeof(ProgressStatus), status),
                PercentComplete = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : (int?)null,
                ErrorDetails = match.Groups[3].Success ? match.Groups[3].Value : null,
            };
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
