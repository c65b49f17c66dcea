/*
 * Turns log calls of three severities into three static events, one per severity, each carrying
 * the message text in a DebugEventArgs with a null sender. A call with no subscribers does
 * nothing, so a message goes nowhere until a listener attaches to the matching event.
 */
using System;

namespace Common.Debugging
{
    /// <summary>
    /// Raises one event per level; whoever listens (the engine) decides where the text goes.
    /// </summary>
    public static class DebugUtils
    {
        public class DebugEventArgs : EventArgs
        {
            public DebugEventArgs(string message)
            {
                Message = message;
            }

            public string Message { get; private set; }
        }

        public static event EventHandler<DebugEventArgs> Logged;

        public static event EventHandler<DebugEventArgs> WarningLogged;

        public static event EventHandler<DebugEventArgs> ErrorLogged;

        public static void Log(string message)
        {
            Raise(Logged, message);
        }

        public static void LogWarning(string message)
        {
            Raise(WarningLogged, message);
        }

        public static void LogError(string message)
        {
            Raise(ErrorLogged, message);
        }

        /// <summary>
        /// The event's delegate arrives as a parameter, so the null check and the call see the same
        /// subscriber list even if a handler detaches in between.
        /// </summary>
        private static void Raise(EventHandler<DebugEventArgs> handler, string message)
        {
            if (handler != null)
            {
                handler(null, new DebugEventArgs(message));
            }
        }
    }
}
