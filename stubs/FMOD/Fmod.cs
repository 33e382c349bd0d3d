// Stand-in for FMOD's core types (FMOD is not available here): call results and 3D attributes.
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE
    }

    public struct ATTRIBUTES_3D
    {
        public Vector3 position;
    }
}
