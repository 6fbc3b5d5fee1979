// Stand-in for Unity Analytics (namespace UnityEngine.Analytics), a service that is not rebuilt:
// an event is printed.
using System;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            Console.WriteLine("Analytics event " + customEventName);
        }
    }
}
