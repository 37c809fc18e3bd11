/*
 * Lists the commands that can be issued, with None as the zero default.
 */
namespace InterpretingControl
{
    public enum CommandType
    {
        None,
        Disable,
        Enable,
        Pause
    }
}
