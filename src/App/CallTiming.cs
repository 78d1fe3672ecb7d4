/*
 * Holds call-timing entry points that are all marked Conditional on LOG_TIME_CALLS, so the
 * compiler drops each call, argument evaluation included, from any caller built without that
 * symbol. Every body is empty, so with the symbol defined a call only costs the call itself.
 * Prefix is the marker Log2.CallTimer puts at the start of its timing lines.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace App
{
    public static class CallTiming
    {
        public const string Prefix = "~~~ ";


        /// <summary>
        /// A call with no arguments binds here rather than to the overload whose parameters all
        /// have defaults, because C# prefers the candidate that needs no defaults filled in;
        /// TimeCall("x") likewise picks the single-string overload.
        /// </summary>
        [Conditional("LOG_TIME_CALLS")]
		[DebuggerStepThrough]
		public static void TimeCall()
        {

        }


        [Conditional("LOG_TIME_CALLS")]
		[DebuggerStepThrough]
		public static void TimeCall(DateTime start, bool toConsole = false)
        {

		}


        [Conditional("LOG_TIME_CALLS")]
        [DebuggerStepThrough]
        public static void TimeCall(DateTime start, bool toConsole = false, byte allAtOnce = 0,
            [CallerMemberName]string caller = "", [CallerFilePath]string fileName = "")
        {

        }


        [Conditional("LOG_TIME_CALLS")]
        [DebuggerStepThrough]
        public static void TimeCall(bool toConsole = false, byte allAtOnce = 0, 
            [CallerMemberName]string caller = "", [CallerFilePath]string fileName = "")
        {

        }


        [Conditional("LOG_TIME_CALLS")]
        [DebuggerStepThrough]
        public static void TimeCall(string label, bool toConsole = false, byte allAtOnce = 0,
            [CallerMemberName]string caller = "", [CallerFilePath]string fileName = "")
        {

        }


        [Conditional("LOG_TIME_CALLS")]
        [DebuggerStepThrough]
        public static void TimeCallOptional(string label = null, bool toConsole = false, byte allAtOnce = 0,
            [CallerMemberName]string caller = "", [CallerFilePath]string fileName = "")
        {

        }


        [Conditional("LOG_TIME_CALLS")]
        [DebuggerStepThrough]
        public static void TimeCall(string label, bool toConsole = false)
        {

        }


        [Conditional("LOG_TIME_CALLS")]
        [DebuggerStepThrough]
        public static void TimeCall(string label)
        {

        }

    }
}
