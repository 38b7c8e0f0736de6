/*
 * Lists the stages a progress update can report, from Preparing to Complete or Failed.
 */
namespace AlveNix.Cag.Core.Agent.Splashtop
{
    public enum ProgressStatus
    {
        Preparing,
        Downloading,
        Installing,
        Configuring,
        Complete,
        Failed,
    }
}
