// Stand-in for FMOD Studio (FMOD is not available here): event instances and the studio system
// record what they are told (started, stopped, paused, volume, parameters); nothing is heard.
using System.Collections.Generic;

namespace FMOD.Studio
{
    public enum PLAYBACK_STATE
    {
        PLAYING,
        SUSTAINING,
        STOPPED,
        STARTING,
        STOPPING
    }

    public enum STOP_MODE
    {
        ALLOWFADEOUT
    }

    internal sealed class EventRecord
    {
        internal readonly string path;
        internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        internal bool playing;
        internal bool paused;
        internal float volume = 1f;
        internal ATTRIBUTES_3D attributes;

        internal EventRecord(string path) { this.path = path; }
    }

    /// <summary>
    /// A handle to an event instance. A default handle was never created: its methods do nothing
    /// and return an error. With no audio data an event never ends on its own; it plays until stopped.
    /// </summary>
    public struct EventInstance
    {
        readonly EventRecord record;

        internal EventInstance(EventRecord record) { this.record = record; }

        static RESULT Result(bool ok) => ok ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

        public RESULT start()
        {
            if (record != null) record.playing = true;
            return Result(record != null);
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (record != null) record.playing = false;
            return Result(record != null);
        }

        public RESULT setPaused(bool paused)
        {
            if (record != null) record.paused = paused;
            return Result(record != null);
        }

        public RESULT setVolume(float volume)
        {
            if (record != null) record.volume = volume;
            return Result(record != null);
        }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (record != null) record.parameters[name] = value;
            return Result(record != null);
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (record != null) record.attributes = attributes;
            return Result(record != null);
        }

        /// <summary>Frees the handle; nothing is held here.</summary>
        public RESULT release() => Result(record != null);

        /// <summary>PLAYING from start until stop, STOPPED otherwise (pausing does not change it).</summary>
        public RESULT getPlaybackState(out PLAYBACK_STATE state)
        {
            state = record != null && record.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return Result(record != null);
        }
    }

    /// <summary>A handle to the studio system, which holds the global parameters.</summary>
    public struct System
    {
        readonly Dictionary<string, float> parameters;

        internal System(Dictionary<string, float> parameters) { this.parameters = parameters; }

        public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
        {
            if (parameters != null) parameters[name] = value;
            return parameters != null ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
        }
    }
}
