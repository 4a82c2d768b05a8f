// Stand-in for the workstation's log4net-based log library: writes each line to the console.
using System;

namespace NovelLogManagementNS
{
    public enum Log4NetLevel
    {
        Info,
        Error
    }

    public static class NovelLog
    {
        public static void WriteLog(Log4NetLevel level, string strModule, string strSource, string strFormat, params object[] args)
        {
            Console.WriteLine("[{0}] {1} {2}: {3}", level, strModule, strSource, string.Format(strFormat, args));
        }
    }
}
