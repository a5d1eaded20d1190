// Stand-in for the statistics SDK (BoxIO.Reporter): no server is reached. After Init, each event
// that would be sent is written as one line on standard output.
using System;

namespace BoxIO
{
    public static class Reporter
    {
        static bool initialized;

        public static void Init(string url, string appKey, string appId, string platform, string channelId, string productId, string accessKey, string secretKey, string extra)
        {
            initialized = true;
        }

        public static void SetDebug(bool debug) { }

        public static void SendRealActiveEvent() { Write("active", "RealActive"); }

        public static void SendEvent(string category, string action, string label, string value, string extra1, string extra2)
        {
            Write(category, action);
        }

        static void Write(string category, string action)
        {
            if (initialized) Console.WriteLine($"[stats] {category} {action}");
        }
    }
}
