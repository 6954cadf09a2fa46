// Stand-in for the FMOD Studio low-level API types (namespaces FMOD and FMOD.Studio; the FMOD
// library is not in the project). There is no audio device: an event instance and a bus keep what is
// set on them (started or stopped, parameters, 3D position, fader level) and return RESULT.OK; a
// released instance answers ERR_INVALID_HANDLE.
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT
    {
        OK = 0,
        ERR_INVALID_HANDLE = 30
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR velocity;
        public VECTOR forward;
        public VECTOR up;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE
    }

    /// <summary>One playing (or ready) instance of a Studio event.</summary>
    public class EventInstance
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        internal EventInstance(string path)
        {
            Path = path;
        }

        internal string Path { get; private set; }

        internal bool IsPlaying { get; private set; }

        internal bool IsReleased { get; private set; }

        internal FMOD.ATTRIBUTES_3D Attributes { get; private set; }

        public FMOD.RESULT start()
        {
            if (IsReleased) return FMOD.RESULT.ERR_INVALID_HANDLE;
            IsPlaying = true;
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT stop(STOP_MODE mode)
        {
            if (IsReleased) return FMOD.RESULT.ERR_INVALID_HANDLE;
            IsPlaying = false;
            return FMOD.RESULT.OK;
        }

        /// <summary>As in FMOD, a playing instance goes on to its end; the handle is no longer usable.</summary>
        public FMOD.RESULT release()
        {
            if (IsReleased) return FMOD.RESULT.ERR_INVALID_HANDLE;
            IsReleased = true;
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT setParameterValue(string name, float value)
        {
            if (IsReleased) return FMOD.RESULT.ERR_INVALID_HANDLE;
            parameters[name] = value;
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT set3DAttributes(FMOD.ATTRIBUTES_3D attributes)
        {
            if (IsReleased) return FMOD.RESULT.ERR_INVALID_HANDLE;
            Attributes = attributes;
            return FMOD.RESULT.OK;
        }
    }

    /// <summary>A mixer bus, found by its path ("bus:/master/music").</summary>
    public class Bus
    {
        internal Bus(string path)
        {
            Path = path;
            FaderLevel = 1f;
        }

        internal string Path { get; private set; }

        internal float FaderLevel { get; private set; }

        public FMOD.RESULT setFaderLevel(float volume)
        {
            FaderLevel = volume;
            return FMOD.RESULT.OK;
        }

        public FMOD.RESULT getFaderLevel(out float volume)
        {
            volume = FaderLevel;
            return FMOD.RESULT.OK;
        }
    }
}
