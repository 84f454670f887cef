/*
 * Measures Unity's allocated and reserved memory and the managed heap, and tracks the minimum,
 * maximum and average of the allocated figure. It renders these as colored text lines for the
 * stats console. UpdateInfoString rebuilds the text only once the refresh interval has passed, and
 * runs each measurement only when its StatsModuleComponent is shown or logged. GetLoggedInfo hands
 * the latest values to the CSV reporter as column-name and value pairs. Reset, also triggered by
 * that reporter, restarts the min, max and average tracking. Every figure is in whole mebibytes,
 * truncated by integer division.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AllalorEngine.Extension.Unity;

using AllalorEngine.Logging;

using UnityEngine;
using UnityEngine.UI;




namespace DorreZo {


    [DisallowMultipleComponent]
    public class MemoryStatsModule : AbstractIglooStatsModule {
        /// <summary>
        /// These strings become CSV column names in the report, so renaming one starts a new column
        /// there.
        /// </summary>
        private const string MEM_ALLOC_COLUMN_HEADER = "MemAlloc (mb)";
        private const string AVG_MEM_COLUMN_HEADER = "AvgMem";
        private const string MEM_TOTAL_COLUMN_HEADER = "MemTotal (mb)";
        private const string MONO_ALLOC_COLUMN_HEADER = "MonoAlloc (mb)";
        private const string MEM_MIN_COLUMN_HEADER = "MemMin (mb)";
        private const string MEM_MAX_COLUMN_HEADER = "MemMax (mb)";

        /// <summary>
        /// Division truncates: 300,000,000 bytes gives 286 mb.
        /// </summary>
        private const int BYTES_PER_MEBIBYTE = 1024 * 1024;

        /// <summary>
        /// Each component switches one display line, and its logged value, on or off.
        /// </summary>
        public StatsModuleComponent m_MemoryAlloc;
        public StatsModuleComponent m_MemoryTotal;
        public StatsModuleComponent m_MonoMemoryAlloc;
        public StatsModuleComponent m_MemoryMinMax;
        public StatsModuleComponent m_AverageMemory;


        /// <summary>
        /// Running sum and count of allocated-memory samples, one sample per refresh, from which
        /// the average is derived.
        /// </summary>
        private long m_AverageMemAllocTotal;
        private long m_AverageMemAlloc;
        private long m_AverageMemAllocSamples;

        private uint m_MemAlloc;

        private uint m_MemTotal;

        private long m_MonoAlloc;

        [Header("Mem Treshold Settings")]
        public uint m_MemWarningTreshold = 250;
        public Color m_MemWarningColor = Color.yellow;
        public uint m_MemCriticalTreshold = 400;
        public Color m_MemCriticalColor = Color.red;
        public Color m_MemNormalColor = Color.green;


        /// <summary>
        /// The uint allocation is cast to int before being compared against these.
        /// </summary>
        private int m_MaxAlloc;

        private int m_MinAlloc;

        [Range(0.1f, 5f)]
        public float m_RefreshTime = .5f;
        /// <summary>
        /// Counts unscaled time since the last refresh, so setting timeScale to zero does not stop
        /// updates.
        /// </summary>
        private float m_TimeCounter = 0f;

        public MemoryStatsModule() {
            m_ModuleTag = "ISC_MemoryModule";
        }

        public override void Init() {
            Reset();
            m_UpdatedEveryFrames = true;
        }

        public override void UpdateInfoString() {

            // Frames that only advance the counter leave the previous text in place. The
            // refreshing frame adds no time, so with 0.5 s and 0.1 s frames the text changes about
            // every sixth frame.
            if (m_TimeCounter < m_RefreshTime) {
                m_TimeCounter += Time.unscaledDeltaTime;
                return;
            }

            m_InfoStrBuilder.Length = 0;
            // Min/max and the average use m_MemAlloc, so the alloc line runs for them too.
            if (m_MemoryAlloc.NeedTocompute() || m_MemoryMinMax.NeedTocompute() || m_AverageMemory.NeedTocompute()) ComputeMemAllocLine();
            if (m_MemoryTotal.NeedTocompute()) ComputeMemTotalLine();
            if (m_MonoMemoryAlloc.NeedTocompute()) ComputeMonoAllocLine();
            // Runs after the alloc line, so min, max and the average use the value measured in
            // this same refresh.
            if (m_MemoryMinMax.NeedTocompute()) ComputeMinMaxLine();
            if (m_AverageMemory.NeedTocompute()) ComputeAverageMemLine();
            m_TimeCounter = 0;
        }

        private void ComputeMemAllocLine() {
            // This value also drives the color thresholds, the min and max, and the average.
            m_MemAlloc = Profiler.GetTotalAllocatedMemory() / BYTES_PER_MEBIBYTE;
            if (m_MemoryAlloc.m_ShowInfo) {
                GetMemoryLabelColor(m_InfoStrBuilder, m_MemAlloc);
                m_InfoStrBuilder.Append("MemAlloc : ").Append(m_MemAlloc).Append(" mb").AppendLine(COLORED_LINE_END);
            }
        }

        private void ComputeMemTotalLine() {
            m_MemTotal = Profiler.GetTotalReservedMemory() / BYTES_PER_MEBIBYTE;
            if (m_MemoryTotal.m_ShowInfo) {
                m_InfoStrBuilder.AppendFormat(COLORED_LINE_START, m_MemNormalColor.ToColorTagExt());
                m_InfoStrBuilder.Append("MemTotal: ").Append(m_MemTotal).Append(" mb").AppendLine(COLORED_LINE_END);
            }

        }

        private void ComputeMonoAllocLine() {
            // Passing false reads the managed heap size without forcing a garbage collection
            // first.
            m_MonoAlloc = System.GC.GetTotalMemory(false) / BYTES_PER_MEBIBYTE;
            if (m_MonoMemoryAlloc.m_ShowInfo) {
                m_InfoStrBuilder.AppendFormat(COLORED_LINE_START, m_MemNormalColor.ToColorTagExt());
                m_InfoStrBuilder.Append("MonoAlloc: ").Append(m_MonoAlloc).Append(" mb").AppendLine(COLORED_LINE_END);
            }
        }

        private void ComputeMinMaxLine() {
            // After Reset the minimum starts at int.MaxValue and the maximum at 0, so the first
            // sample sets both.
            m_MinAlloc = Mathf.Min(m_MinAlloc, (int) m_MemAlloc);
            m_MaxAlloc = Mathf.Max(m_MaxAlloc, (int) m_MemAlloc);
            if (m_MemoryMinMax.m_ShowInfo) {
                m_InfoStrBuilder.AppendFormat(COLORED_LINE_START, m_MemNormalColor.ToColorTagExt());
                m_InfoStrBuilder.Append("MemMin: ").Append(m_MinAlloc).Append("  MemMax: ").Append(m_MaxAlloc).AppendLine(COLORED_LINE_END);
            }
        }

        private void ComputeAverageMemLine() {
            m_AverageMemAllocSamples++;
            m_AverageMemAllocTotal += m_MemAlloc;
            // An integer mean over refresh samples rather than frames: samples of 250, 260 and 271
            // give 781 / 3 = 260.
            m_AverageMemAlloc = (m_AverageMemAllocSamples == 0) ? 0 : m_AverageMemAllocTotal / m_AverageMemAllocSamples;

            if (m_AverageMemory.m_ShowInfo) {
                m_InfoStrBuilder.AppendFormat(COLORED_LINE_START, m_MemNormalColor.ToColorTagExt());
                m_InfoStrBuilder.Append("MemAvg: ").Append(m_AverageMemAlloc).AppendLine(COLORED_LINE_END);
            }
        }

        /// <summary>
        /// Only chooses the opening color tag; the caller appends the text and the line end.
        /// </summary>
        private void GetMemoryLabelColor(StringBuilder aStringBuilder, uint aMemValue) {
            if (aMemValue > m_MemCriticalTreshold) {
                aStringBuilder.AppendFormat(COLORED_LINE_START, m_MemCriticalColor.ToColorTagExt());
            }
            else if (aMemValue > m_MemWarningTreshold) {
                aStringBuilder.AppendFormat(COLORED_LINE_START, m_MemWarningColor.ToColorTagExt());
            }
            else {
                aStringBuilder.AppendFormat(COLORED_LINE_START, m_MemNormalColor.ToColorTagExt());
            }
        }

        /// <summary>
        /// Builds a new dictionary on each call. A component with logging off adds no key, and the
        /// min/max component adds two columns. The values come from the last refresh, not from a
        /// fresh measurement.
        /// </summary>
        public override Dictionary<string, string> GetLoggedInfo() {
            Dictionary<string, string> tmpDict = new Dictionary<string, string>();

            if (m_MemoryAlloc.m_LogToFile) {
                tmpDict.Add(MEM_ALLOC_COLUMN_HEADER, m_MemAlloc.ToString());
            }
            if (m_AverageMemory.m_LogToFile) {
                tmpDict.Add(AVG_MEM_COLUMN_HEADER, m_AverageMemAlloc.ToString());
            }
            if (m_MemoryTotal.m_LogToFile) {
                tmpDict.Add(MEM_TOTAL_COLUMN_HEADER, m_MemTotal.ToString());
            }
            if (m_MonoMemoryAlloc.m_LogToFile) {
                tmpDict.Add(MONO_ALLOC_COLUMN_HEADER, m_MonoAlloc.ToString());
            }
            if (m_MemoryMinMax.m_LogToFile) {
                tmpDict.Add(MEM_MIN_COLUMN_HEADER, m_MinAlloc.ToString());
                tmpDict.Add(MEM_MAX_COLUMN_HEADER, m_MaxAlloc.ToString());
            }
            return tmpDict;
        }

        /// <summary>
        /// Called by Init and by the CSV reporter after a snapshot that resets; min goes to
        /// int.MaxValue so the next sample becomes the new minimum.
        /// </summary>
        public override void Reset() {
            // The current readings stay as they are. Until the next refresh, the logged average is
            // 0 and min and max read int.MaxValue and 0.
            m_AverageMemAllocSamples = 0;
            m_AverageMemAllocTotal = 0;
            m_AverageMemAlloc = 0;
            m_MinAlloc = int.MaxValue;
            m_MaxAlloc = 0;
        }
    }


    /// <summary>
    /// Serialized so each line can be toggled in the Inspector; by default a line is shown but not
    /// logged.
    /// </summary>
    [Serializable]
    public class StatsModuleComponent {
        [Tooltip("Wether this info needs to be logged in a file while taking a snapshot")]
        public bool m_LogToFile = false;

        [Tooltip("Whether this info needs to be displayed by the stats console UI")]
        public bool m_ShowInfo = true;

        /// <summary>
        /// A line whose values are neither shown, logged nor used by another line is skipped and keeps
        /// its last values.
        /// </summary>
        public bool NeedTocompute() {
            return m_ShowInfo || m_LogToFile;
        }
    }
}
