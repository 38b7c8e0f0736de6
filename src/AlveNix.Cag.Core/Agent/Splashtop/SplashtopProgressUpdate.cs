/*
 * Holds one progress report for an installation; Main's ParseUpdate fills it from a line of
 * standard input and leaves Message unset.
 */
namespace AlveNix.Cag.Core.Agent.Splashtop
{
    public class SplashtopProgressUpdate
    {
        public string ProgressId { get; set; }
        public ProgressStatus Status { get; set; }
        public int? PercentComplete { get; set; }
        public string Message { get; set; }
        public string ErrorDetails { get; set; }
    }
}
