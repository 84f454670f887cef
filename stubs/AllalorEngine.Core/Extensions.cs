// Replacement of the engine library's extension methods that the stats console calls.
using System;
using System.Reflection;
using UnityEngine;

namespace AllalorEngine.Extension.Unity {

    public static class ColorExtensions {
        /// <summary>
        /// The value for a rich text colour tag: #RRGGBBAA in hex.
        /// </summary>
        public static string ToColorTagExt(this Color aColor) {
            return "#" + ToHex(aColor.r) + ToHex(aColor.g) + ToHex(aColor.b) + ToHex(aColor.a);
        }

        private static string ToHex(float aChannel) {
            return ((int) Math.Round(Math.Clamp(aChannel, 0f, 1f) * 255f)).ToString("X2");
        }
    }
}

namespace AllalorEngine.Extension.Dotnet {

    public static class AssemblyVersion {
        public static string GetVersion(Assembly aAssembly) {
            return aAssembly.GetName().Version.ToString();
        }
    }
}
