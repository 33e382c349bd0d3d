// Stand-in for UnityEngine's SortingLayer (Unity isn't available here): stable ids made from layer
// names ("Default" is 0), so the same name always gives the same id.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct SortingLayer
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string> { { 0, "Default" } };

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name) || name == "Default") return 0;
            uint hash = 2166136261;
            foreach (char ch in name) hash = (hash ^ ch) * 16777619;
            int id = (int)(hash & 0x7fffffff);
            if (id == 0) id = 1;
            names[id] = name;
            return id;
        }

        internal static string IDToName(int id) => names.TryGetValue(id, out string name) ? name : "";
    }
}
