/*
 * Static logging helpers: ToConsole writes coloured messages to the console while LogState is
 * true, and Write appends timestamped lines to a daily text file under FilePath.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace Norremex
{
    internal class Log
    {
        public static bool LogState = true;
        private static Color[] LogMsgTypeColor = new Color[5]
        {
      Color.Blue,
      Color.Green,
      Color.Black,
      Color.Orange,
      Color.Red
        };
        private static ConsoleColor[] LogConsoleColor = new ConsoleColor[5]
        {
      ConsoleColor.Blue,
      ConsoleColor.Green,
      ConsoleColor.White,
      ConsoleColor.DarkYellow,
      ConsoleColor.Red
        };
        public static string FilePath { get; set; }

        public static void ToConsole(LogMsgType msgtype, string msg)
        {
            Log.ToConsole(msgtype, msg, true);
        }

        public static void ToConsole(LogMsgType msgtype, string msg, bool newLine)
        {
            if (!Log.LogState)
                return;
            // The message type indexes the five-entry colour table, so LogMsgType values must stay
            // in 0–4.
            Console.ForegroundColor = Log.LogConsoleColor[(int)msgtype];
            // The line break is written before the message, not after it, so each message starts
            // on a new line.
            if (newLine)
                Console.Write("\r\n" + msg);
            else
                Console.Write(msg);
            Console.ResetColor();
        }

        public static void ToScreen(LogMsgType msgtype, string msg)
        {
        }

        public static void Write(string format, params object[] arg)
        {
            Log.Write(string.Format(format, arg));
        }

        public static void Write(string message)
        {
            // The first call without a path stores the current directory in FilePath, so later
            // calls keep using it even if the working directory changes.
            if (string.IsNullOrEmpty(Log.FilePath))
                Log.FilePath = Directory.GetCurrentDirectory();
            // Files are grouped into a year folder and a month folder with one file per day; a
            // missing folder is created, and lines are appended in UTF-16 (Encoding.Unicode).
            string path = Log.FilePath + string.Format("\\{0:yyyy}\\{0:MM}\\{0:yyyy-MM-dd}.txt", DateTime.Now);
            FileInfo fileInfo = new FileInfo(path);
            if (!fileInfo.Directory.Exists)
                fileInfo.Directory.Create();
            File.AppendAllText(path, string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}", DateTime.Now, message) + Environment.NewLine, Encoding.Unicode);
        }
    }
}
