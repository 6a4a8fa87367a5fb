/*
 * Appends lines to a log file kept above the per-user application data folder, creating the folder
 * before each write. The exception overload formats type, message, stack trace and any Data
 * entries and writes them as one entry. It then logs inner exceptions recursively and returns the
 * combined text. Each write reopens the file in append mode.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace EvviBex.Classes
{
    public static class Logging
    {
        /// <summary>
        /// UserAppDataPath ends in the product version, so its parent holds a single log.log that
        /// every version appends to.
        /// </summary>
        private static readonly string log_path = Path.Combine(Directory.GetParent(Application.UserAppDataPath).FullName, "log.log");

        public static void Log(string message, bool isInnerException = false)
        {
            string time_stamp;
            // Inner exceptions carry a marker instead of a timestamp, so they read as a
            // continuation of the entry above them.
            if (isInnerException)
                time_stamp = "[Inner Exception]";
            else
                time_stamp = "[" + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + " (v" + Application.ProductVersion + ")]";
            Directory.CreateDirectory(Path.GetDirectoryName(log_path));
            WriteLine(time_stamp + ": " + message);
        }

        private static void WriteLine(string message, int tries = 10)
        {
            try
            {
                using (StreamWriter writer = File.AppendText(log_path))
                {
                    writer.WriteLine(message);
                }
            }
            catch (IOException)
            {
                // When the file is locked the write waits 100 ms and tries again, ten tries in all;
                // a file that stays locked loses the message.
                Thread.Sleep(100);
                if (tries > 1) WriteLine(message, tries - 1);
            }
        }

        public static string Log(Exception exception, bool isInnerException = false)
        {
            string message = exception.GetType().Name + " - " + exception.Message + Environment.NewLine + exception.StackTrace;
            if (exception.Data.Count > 0)
            {
                message += "\nData = [";
                foreach (DictionaryEntry pair in exception.Data)
                {
                    message += $"\n   {pair.Key}: {pair.Value}";
                }
                message += "\n]";
            }
            Log(message, isInnerException);
            // An AggregateException logs each of its InnerExceptions. Any other exception follows
            // its InnerException chain one level per call, so a chain A→B→C writes three entries
            // and returns text holding all three.
            if (exception is AggregateException)
            {
                foreach (Exception inner in ((AggregateException)exception).InnerExceptions)
                {
                    message += "\n" + Log(inner, true);
                }
            }
            else if (exception.InnerException != null)
            {
                message += "\n" + Log(exception.InnerException, true);
            }
            return message;
        }

        public static void OpenLogFolder()
        {
            String folder = Path.GetDirectoryName(log_path);
            Directory.CreateDirectory(folder);
            // Starting a process on a folder path opens that folder in the shell's file browser.
            System.Diagnostics.Process.Start(folder);
        }
    }
}
