// Stand-in for the FMOD Studio Unity integration (namespace FMODUnity; the FMOD library is not in the
// project). No sound is made: RuntimeManager keeps the banks loaded and one Bus per path, creates
// event instances that keep what is set on them, and a one-shot is an instance started and released
// at once, as FMOD does it.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        static readonly HashSet<string> loadedBanks = new HashSet<string>();
        static readonly Dictionary<string, Bus> buses = new Dictionary<string, Bus>();

        public static void LoadBank(string bankName, bool loadSamples = false)
        {
            loadedBanks.Add(bankName);
        }

        public static void UnloadBank(string bankName)
        {
            loadedBanks.Remove(bankName);
        }

        public static bool HasBankLoaded(string bankName)
        {
            return loadedBanks.Contains(bankName);
        }

        public static EventInstance CreateInstance(string path)
        {
            return new EventInstance(path);
        }

        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            EventInstance instance = CreateInstance(path);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static Bus GetBus(string path)
        {
            Bus bus;
            if (!buses.TryGetValue(path, out bus))
            {
                bus = new Bus(path);
                buses.Add(path, bus);
            }
            return bus;
        }
    }

    public static class RuntimeUtils
    {
        static FMOD.VECTOR ToFMODVector(Vector3 vec)
        {
            FMOD.VECTOR result;
            result.x = vec.x;
            result.y = vec.y;
            result.z = vec.z;
            return result;
        }

        /// <summary>A position facing +z with +y up, at rest.</summary>
        public static FMOD.ATTRIBUTES_3D To3DAttributes(this Vector3 pos)
        {
            FMOD.ATTRIBUTES_3D attributes = new FMOD.ATTRIBUTES_3D();
            attributes.position = ToFMODVector(pos);
            attributes.forward = ToFMODVector(Vector3.forward);
            attributes.up = ToFMODVector(Vector3.up);
            return attributes;
        }

        /// <summary>Loaded the native libraries in the right order on some platforms; nothing to load here.</summary>
        public static void EnforceLibraryOrder()
        {
        }
    }

    /// <summary>The listener whose position 3D events are heard from.</summary>
    public class StudioListener : MonoBehaviour
    {
    }

    /// <summary>Marks a string field as an FMOD event path.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }
}
