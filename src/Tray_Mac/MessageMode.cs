/*
 * Defines two message modes: Chat is set to 0, and Note follows as 1.
 */
namespace Tray_Mac
{
    public enum MessageMode
    {
        Chat = 0,
        Note,
    }

}
