// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics); not the SDK's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> DesignEvents = new List<string>();

        static GameAnalytics()
        {
            Host.Reset += DesignEvents.Clear;
        }

        /// <summary>
        /// Unlike the SDK, nothing is sent anywhere: the name is only printed and kept in
        /// DesignEvents.
        /// </summary>
        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("[GameAnalytics] NewDesignEvent " + eventName);
            DesignEvents.Add(eventName);
        }
    }
}
