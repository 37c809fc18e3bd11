/*
 * Lists the overall states; Enabled comes first, so it is the zero default.
 */
namespace InterpretingControl
{
    public enum MainState
    {
        Enabled,
        Disabled,
        Paused
    }
}
