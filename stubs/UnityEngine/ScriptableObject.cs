// Stand-in for UnityEngine.ScriptableObject (Unity is not available here): a data object that is
// not part of any scene.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }
}
