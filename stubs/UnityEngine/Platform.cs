// Stand-in for the Unity engine: time, application, device and memory figures. What .NET gives
// is this machine's own; the graphics device and the screen, which these machines lack, read as
// none and can be set.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace UnityEngine {

    public static class Time {
        /// <summary>
        /// Set each frame by whoever plays the engine.
        /// </summary>
        public static float unscaledDeltaTime { get; set; }

        public static float realtimeSinceStartup {
            get { return (float) (DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds; }
        }
    }

    public static class Application {
        public static RuntimePlatform platform {
            get {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static string unityVersion {
            get { return "stand-in"; }
        }

        /// <summary>
        /// A setting: the working directory unless the example or a test points it elsewhere.
        /// </summary>
        public static string persistentDataPath { get; set; } = Environment.CurrentDirectory;
    }

    public static class SystemInfo {
        public static string operatingSystem {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string processorType {
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static int processorCount {
            get { return Environment.ProcessorCount; }
        }

        public static int systemMemorySize { get; set; } = (int) (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        public static string graphicsDeviceName {
            get { return "Null Device"; }
        }

        public static string graphicsDeviceVersion {
            get { return "NULL 1.0"; }
        }

        public static string graphicsDeviceType {
            get { return "Null"; }
        }

        public static int graphicsShaderLevel { get; set; }
        public static int graphicsMemorySize { get; set; }
    }

    public static class Screen {
        public static Resolution currentResolution {
            get { return new Resolution(); }
        }

        public static int width {
            get { return 0; }
        }

        public static int height {
            get { return 0; }
        }

        public static float dpi { get; set; }
    }

    public static class Profiler {
        public static uint GetTotalAllocatedMemory() {
            return (uint) Math.Min(Process.GetCurrentProcess().WorkingSet64, uint.MaxValue);
        }

        public static uint GetTotalReservedMemory() {
            return (uint) Math.Min(Process.GetCurrentProcess().PrivateMemorySize64, uint.MaxValue);
        }
    }
}
