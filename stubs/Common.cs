// Stand-in for the outside CMCCommon and NCommon libraries: the audio property names and the
// player call types that STSView passes to the state manager.
namespace CMCCommon
{
    public static class CMCCommonDefs
    {
        public const string CMC_AUDIO_MIC_MUTE = "Audio.MicMute";
        public const string CMC_AUDIO_SPEAKER_MUTE = "Audio.SpeakerMute";
        public const string CMC_AUDIO_CONNECTION_TYPE = "Audio.ConnectionType";
        public const string CMC_AUDIO_STREAM_LOOPBACK = "Audio.StreamLoopback";
        public const string CMC_AUDIO_STREAM_CAPTURE_DEVICE = "Audio.StreamCaptureDevice";
    }
}

namespace NCommon
{
    public enum TError
    {
        None
    }

    /// <summary>Calls to the media player that plays the classroom's main programme.</summary>
    public enum TEventCall
    {
        MuteMainAudio,
        UnmuteMainAudio
    }
}
