// Stand-in for Umeng's analytics SDK, which no registry serves: each call only prints a line.
using System;

namespace Umeng
{
    public static class Analytics
    {
        public static void onPause() => Console.WriteLine("[umeng] onPause");

        public static void onResume() => Console.WriteLine("[umeng] onResume");

        public static void onKillProcess() => Console.WriteLine("[umeng] onKillProcess");
    }
}
