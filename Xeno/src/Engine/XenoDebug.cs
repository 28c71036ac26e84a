/*
 * Error helpers for the engine: LogError always throws an Exception carrying the location and the
 * reason. AssertNotNull sends a null value there, so neither returns on failure.
 */
using System;
using System.Linq;

namespace Xeno.Core
{
    public class XenoDebug
    {
        /// <summary>
        /// Throws when the value is null.
        /// </summary>
        public static void AssertNotNull(object val, string locale)
        {
            if (val == null)
                LogError("Non-Null-Assertion Faliure. Aborting Execution.", locale);
        }

        public static void LogError(string error, string from)
        {
            throw new Exception("Xeno threw an error\nLocale:"+from+"\nReason:"+error+"\nThis is Preview Tech, please report this bug to the developers.");
        }
    }
}
