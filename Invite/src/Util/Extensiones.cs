/*
 * Extension helpers that tolerate missing values. Date formatting returns "" for a null date, and
 * the dictionary lookup returns "" for a missing key. The logging calls ignore null messages and
 * add an "[INFO] | " or "[ERROR] | " prefix before handing the line to DoWriteLine.
 */
using System;
using System.Collections.Generic;

namespace Invite.Util
{
    public static class Extensiones
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static String ToFullTimeFormat(this DateTime? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return ToFullTimeFormat(value.Value);
        }

        public static String ToFullTimeFormat(this DateTime value)
        {
            // Formats as 24-hour time with milliseconds, e.g. 14:05:09.123.
            return value.ToString("HH:mm:ss.fff");
        }

        public static string GetDictionaryValue(this Dictionary<string, string> value, string key)
        {
            if (value.ContainsKey(key))
            {
                return value[key];
            }
            return string.Empty;
        }

        public static String ToDateFormat(this DateTime? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }
            return ToDateFormat(value.Value);
        }

        public static String ToDateFormat(this DateTime value)
        {
            // Puts the day first: the 7th of March prints 07/03 followed by the four-digit year.
            // Each '/' is replaced by the current culture's date separator.
            return value.ToString("dd/MM/yyyy");
        }

        public static void DoWriteLine(this string value)
        {
        }

        public static void WriteLine(this string value)
        {
            if (value == null)
            {
                return;
            }
            DoWriteLine("[INFO] | " + value);
        }

        public static void WriteLineERROR(this string value)
        {
            if (value == null)
            {
                return;
            }
            DoWriteLine("[ERROR] | " + value);
        }

        /// <summary>
        /// Writes "FullTypeName : Message" at the ERROR level and, when a stack trace exists, adds
        /// the trace on the next line.
        /// </summary>
        public static void WriteLine(this Exception value)
        {
            if (value == null)
            {
                return;
            }
            (value.GetType().FullName + " : " + value.Message + (!IsNullOrEmpty(value.StackTrace) ? Environment.NewLine + value.StackTrace : string.Empty)).WriteLineERROR();
        }
    }
}
