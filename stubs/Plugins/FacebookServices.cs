/*
 * Plain stand-in for the Facebook services behind FB_Manager: app events and the gift inbox. The
 * services are not rebuilt. Logged events are sent nowhere and not kept. No friend can send
 * this machine's player a gift, so the inbox always answers that it holds none.
 */
using System;
using System.Collections.Generic;

namespace FacebookServices
{
    public static class AppEvents
    {
        public static void LogEvent(string name, Dictionary<string, object> parameters) { }
    }

    public static class GiftInbox
    {
        /// <summary>Answers with the number of gifts waiting: none here.</summary>
        public static void CountGifts(Action<int> onCount) { onCount(0); }

        /// <summary>Claims the waiting gifts and answers with the gems they held: none here.</summary>
        public static void ClaimGifts(Action<int> onGems) { onGems(0); }
    }
}
