// Stand-in for Unity (engine core): Application, Debug and Cursor.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public class Application
    {
        // Host: set by Quit(); the host's loop ends when it is true.
        public static bool isQuitting { get; set; }
        public static bool isEditor => false;
        /// <summary>
        /// Fixed to LinuxPlayer in this stub, whatever the host runs on; Unity reports the platform
        /// the player is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void Quit()
        {
            isQuitting = true;
        }

        /// <summary>
        /// The exit code is ignored here; Unity's desktop players exit the process with it.
        /// </summary>
        public static void Quit(int exitCode)
        {
            isQuitting = true;
        }
    }

    public class Debug
    {
        // Host: when true nothing is printed.
        public static bool mute { get; set; }

        static void Write(string level, object message)
        {
            if (!mute)
            {
                Console.Out.WriteLine(level + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
