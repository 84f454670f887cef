/*
 * Builds a block of machine and player details, including OS, Unity version, CPU, GPU, RAM and
 * screen, as colored console text, with one public flag per line. Init builds the text once. The
 * per-line builders are public statics so the CSV reporter can write the same lines into its file
 * header. GetLoggedInfo returns null, which the CSV reporter skips, so nothing from here appears
 * in snapshot rows.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using AllalorEngine.Extension.Unity;
using AllalorEngine.Extension.Dotnet;

using AllalorEngine.Logging;

using UnityEngine;
using UnityEngine.UI;



namespace DorreZo {


    [DisallowMultipleComponent]
    public class SystemInfoModule : AbstractIglooStatsModule {

        public bool m_OsInfo;
        public bool m_UnityPlayerInfo;
        public bool m_IglooVersion;
        public bool m_CpuInfo;
        public bool m_GpuName;
        public bool m_GpuVersion;
        public bool m_GpuSpec;
        public bool m_RamInfo;
        public bool m_ScreenInfo;

        public Color m_FontColor = Color.green;

        /// <summary>
        /// Static, so it is shared by all instances once looked up; a null result is looked up
        /// again on the next call.
        /// </summary>
        private static string m_IglooVersionString;

        public SystemInfoModule() {
            m_ModuleTag = "ISC_SysInfoModule";
        }

        public override void Init() {
            m_UpdatedEveryFrames = false;
            UpdateInfoString();
        }

        public override void UpdateInfoString() {
            m_InfoStrBuilder.Length = 0;
            m_InfoStrBuilder.AppendFormat(COLORED_LINE_START, m_FontColor.ToColorTagExt());
            // Marks where the line text begins, so an unchanged length means no line was added.
            int tmpFirstLineIndex = m_InfoStrBuilder.Length;
            if (m_OsInfo) ComputeOsLine(m_InfoStrBuilder);
            if (m_UnityPlayerInfo) ComputeUnityPlayerLine(m_InfoStrBuilder);
            if (m_IglooVersion) ComputeStatsConsoleVersion(m_InfoStrBuilder);
            if (m_CpuInfo) ComputeCpuLine(m_InfoStrBuilder);
            if (m_GpuName) ComputeGpuNameLine(m_InfoStrBuilder);
            if (m_GpuVersion) ComputeGpuVersionLine(m_InfoStrBuilder);
            if (m_GpuSpec) ComputeGpuSpecLine(m_InfoStrBuilder);
            if (m_RamInfo) ComputeRamLine(m_InfoStrBuilder);
            if (m_ScreenInfo) ComputeScreenInfoLine(m_InfoStrBuilder);

            if (tmpFirstLineIndex != m_InfoStrBuilder.Length) {
                // Drops the last character, which comes from the final line's AppendLine, before
                // closing the colored span with COLORED_LINE_END and a line break.
                m_InfoStrBuilder.Remove(m_InfoStrBuilder.Length - 1, 1);
                m_InfoStrBuilder.AppendLine(COLORED_LINE_END);
            }
            else {
                // With no line added, even the opening color tag is removed and the module shows
                // nothing. This also happens when RAM is the only enabled line and its size is not
                // positive.
                m_InfoStrBuilder.Length = 0;
            }
        }


        #region Builders
        public static void ComputeOsLine(StringBuilder aStrBuilder) {
            aStrBuilder.Append("OS: ").AppendLine(SystemInfo.operatingSystem);
        }

        public static void ComputeUnityPlayerLine(StringBuilder aStrBuilder) {
            aStrBuilder.Append("UP: UnityPlayer ")
                .Append(Application.platform)
                .Append(" ")
                .AppendLine(Application.unityVersion);
        }

        public static void ComputeStatsConsoleVersion(StringBuilder aStrBuilder) {
            // Looked up lazily, so the assembly is only inspected when the version line is
            // enabled.
            m_IglooVersionString = m_IglooVersionString ?? GetIglooVersionFromAssembly();

            aStrBuilder.Append("IG: Version ").AppendLine(m_IglooVersionString);
        }

        public static void ComputeCpuLine(StringBuilder aStrBuilder) {
            aStrBuilder.Append("CPU: ")
                .Append(SystemInfo.processorType)
                .Append(" [")
                .Append(SystemInfo.processorCount)
                .AppendLine(" cores]");
        }

        public static void ComputeGpuNameLine(StringBuilder aStrBuilder) {
            aStrBuilder.Append("GPU: ")
                .AppendLine(SystemInfo.graphicsDeviceName);
        }

        public static void ComputeGpuVersionLine(StringBuilder aStrBuilder) {
            aStrBuilder.Append("GPU: ")
                .Append(SystemInfo.graphicsDeviceVersion)
                .Append(" [")
                .Append(SystemInfo.graphicsDeviceType)
                .AppendLine("]");
        }

        public static void ComputeGpuSpecLine(StringBuilder aStrBuilder) {
            aStrBuilder
                .Append("GPU: SM: ");

            // A two-digit level is split into major and minor: 45 prints "4.5" and 50 prints
            // "5.0". Anything outside 10 to 99 prints N/A.
            int tmpShaderLevel = SystemInfo.graphicsShaderLevel;
            if (tmpShaderLevel >= 10 && tmpShaderLevel <= 99) {
                aStrBuilder
                    .Append(tmpShaderLevel / 10)
                    .Append('.')
                    .Append(tmpShaderLevel % 10);
            }
            else {
                aStrBuilder.Append("N/A");
            }

            aStrBuilder
                .Append(", VRAM: ");

            // A size that is not positive prints N/A instead of a number.
            int tmpVRam = SystemInfo.graphicsMemorySize;
            if (tmpVRam > 0) {
                aStrBuilder.Append(tmpVRam)
                    .Append(" MB");
            }
            else {
                aStrBuilder.Append("N/A");
            }

            aStrBuilder.AppendLine();
        }

        public static void ComputeRamLine(StringBuilder aStrBuilder) {
            // Unlike the other builders, a size that is not positive writes no line at all.
            int tmpRam = SystemInfo.systemMemorySize;
            if (tmpRam > 0) {
                aStrBuilder.Append("RAM: ").Append(tmpRam).AppendLine(" MB");
            }
        }

        public static void ComputeScreenInfoLine(StringBuilder aStrBuilder) {
            // The first size is the display's current mode and the bracketed one is the window, as
            // in "SCR: 1920x1080@60Hz [window size: 1280x720, DPI: 96]".
            Resolution tmpScreenResolution = Screen.currentResolution;
            aStrBuilder.Append("SCR: ")
                .Append(tmpScreenResolution.width)
                .Append("x")
                .Append(tmpScreenResolution.height)
                .Append("@")
                .Append(tmpScreenResolution.refreshRate)
                .Append("Hz [window size: ")
                .Append(Screen.width)
                .Append("x")
                .Append(Screen.height);
            // DPI is added only when positive.
            float tmpDpi = Screen.dpi;
            if (tmpDpi > 0) {
                aStrBuilder.Append(", DPI: ")
                    .Append(tmpDpi);
            }

            aStrBuilder.AppendLine("]");
        }

        public override Dictionary<string, string> GetLoggedInfo() {
            //this module doesnt log into the csv report, just into console output
            return null;
        }

        public static string GetIglooVersionFromAssembly() {
            // Assembly.Load throws if no assembly with this name can be found. Once a version
            // string is returned, it is cached and this lookup does not run again.
            return AssemblyVersion.GetVersion(Assembly.Load("AllalorEngine.Core"));
        }

        #endregion
    }
}
