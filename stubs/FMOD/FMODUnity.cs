// Stand-in for FMOD's Unity integration (FMOD is not available here): creates event instances by
// path, gives the studio system, and turns a Transform into 3D attributes.
using System.Collections.Generic;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        static readonly FMOD.Studio.System studioSystem = new FMOD.Studio.System(new Dictionary<string, float>());

        public static FMOD.Studio.System StudioSystem => studioSystem;

        /// <summary>Any path makes an instance: there are no banks to check it against.</summary>
        public static EventInstance CreateInstance(string path) => new EventInstance(new EventRecord(path));
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(Transform transform)
        {
            return new ATTRIBUTES_3D { position = transform.position };
        }
    }
}
