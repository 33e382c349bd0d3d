// Stand-in for UnityEngine.MonoBehaviour (Unity is not available here): the engine loop calls its
// lifecycle methods by name, as Unity does; coroutines and Invoke run on the loop's clock.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started: no such method on {GetType().Name}");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            return StartCoroutine((IEnumerator)method.Invoke(this, args));
        }

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }
}
