// Replacement of the engine library's logging: tagged messages on standard error, and the flag
// that tells a debug build from a release build.
using System;

namespace AllalorEngine.Logging {

    public class TaggedLogger {
        private readonly string m_Tag;

        private TaggedLogger(string aTag) {
            m_Tag = aTag;
        }

        public static TaggedLogger Get(string aTag) {
            return new TaggedLogger(aTag);
        }

        public void LogError(string aMessage) {
            Write("Error", aMessage);
        }

        public void LogWarning(string aMessage) {
            Write("Warning", aMessage);
        }

        public void LogWarning(string aMessage, UnityEngine.Object aContext) {
            Write("Warning", aMessage);
        }

        private void Write(string aLevel, string aMessage) {
            Console.Error.WriteLine("[" + aLevel + "] [" + m_Tag + "] " + aMessage);
        }
    }

    public static class Debug {
        /// <summary>
        /// True, as in the editor and in development builds; false takes the release-build path.
        /// </summary>
        public static bool isDebugBuild { get; set; } = true;
    }
}
