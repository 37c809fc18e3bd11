/*
 * Names the controls, with None as the zero default.
 */
namespace InterpretingControl
{
    public enum ControlType
    {
        None,
        ButtonInterpreterPrev,
        ButtonInterpreterNext,
        BackgroundInterpreter,
        ImageOnAir,
        ButtonSpeak,
        /// <summary>
        /// Preset0 to Preset3 hold consecutive values 6 to 9, and adding a member before them
        /// shifts those values.
        /// </summary>
        Preset0,
        Preset1,
        Preset2,
        Preset3,
        ButtonRecord,
        ButtonMute
    }
}
