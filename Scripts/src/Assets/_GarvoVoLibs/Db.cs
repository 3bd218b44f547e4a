/*
 * Both methods write to Unity's console; LogException logs at error level, with the message
 * followed by a space and the exception's text.
 */
using System;
using UnityEngine;

namespace _GarvoVoLibs
{
    /// <summary>
    /// Debug log of the framework.
    /// </summary>
    public static class Db
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogException(string message, Exception ex)
        {
            Debug.LogError(message + " " + ex);
        }
    }
}
