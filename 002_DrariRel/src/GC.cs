/*
 * Turns a signed return code into a bool: a negative code logs the operation name and the code as
 * eight hex digits, then returns false.
 */
using System;
using UnityEngine;

namespace DrariRel
{
    internal static class GC
    {
        internal static bool Success(int returnCode, string opName)
        {
            if (returnCode < 0)
            {
                Debug.LogErrorFormat("{0} failed, error code: 0x{1}", opName, returnCode.ToString("X8"));
                return false;
            }

            return true;
        }
    }
}
