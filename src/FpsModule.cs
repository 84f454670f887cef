/*
 * Measures frame rate over windows of m_RefreshTime seconds of unscaled time, then rebuilds its
 * colored display lines and keeps running min, max and average figures across windows.
 * UpdateInfoString counts frames until the window is full, derives the framerate and calls the
 * line builders, while GetLoggedInfo reads the same fields for file logging. Each of the three
 * StatsModuleComponent settings gates its own computation, display and logging. Reset clears the
 * min, max and average accumulators, and Init calls it.
 */
using System.Collections.Generic;
using System.Text;
using AllalorEngine.Extension.Unity;
using UnityEngine;

namespace DorreZo
{
    /// <summary>
    /// FPS Module
    /// -------------------------------
    /// This module allow you to log and print the current framerate in the statsConsole
    /// </summary>
    [DisallowMultipleComponent]
    public class FpsModule : AbstractIglooStatsModule
    {
        /// <summary>
        /// Column names used as keys in the dictionary returned by GetLoggedInfo.
        /// </summary>
        private const string FPS_COLUMN_HEADER = "Fps";
        private const string FRAME_TIME_COLUMN_HEADER = "FrameTime (ms)";
        private const string MIN_FPS_COLUMN_HEADER = "MinFps";
        private const string MAX_FPS_COLUMN_HEADER = "MaxFps";
        private const string AVG_FPS_COLUMN_HEADER = "AvgFps";
        private const string AVG_FRAME_TIME_COLUMN_HEADER = "AvgFrameTime (ms)";

        /// <summary>
        /// Turn on/off live/on file logging and the display in the statsConsole
        /// </summary>
        public StatsModuleComponent m_Fps;
        public StatsModuleComponent m_AverageFps;
        public StatsModuleComponent m_MinMaxFps;

        /// <summary>
        /// Thresholds are compared against integer fps: below critical uses the critical color,
        /// below warning the warning color, otherwise normal; with 20 and 10, 15 fps is shown as
        /// warning and 9 as critical.
        /// </summary>
        [Header("FPS Treshold Settings")]
        public int m_FpsWarningTreshold = 20;
        public Color m_FpsWarningColor = Color.yellow;
        public int m_FpsCriticalTreshold = 10;
        public Color m_FpsCriticalColor = Color.red;
        public Color m_FpsNormalColor = Color.green;

        [Range(0.1f, 5f)]
        public float m_RefreshTime = 0.5f;
        /// <summary>
        /// Milliseconds per frame for the last completed window, set by ComputeFpsLine and read by
        /// the average and by logging.
        /// </summary>
        private float m_FrameTime;
        private float m_AverageFpsTotal;
        private float m_AverageFrameTimeTotal;
        /// <summary>
        /// Number of completed windows folded into the averages since the last Reset.
        /// </summary>
        private float m_AverageFpsSamples;
        private float m_CurrentAverageFps;
        private float m_CurrentAverageFrameTime;
        private float m_LastFramerate;
        private float m_MinFps;
        private float m_MaxFps;

        /// <summary>
        /// Frames and unscaled seconds accumulated in the current window; both go back to zero once
        /// the window has been processed.
        /// </summary>
        private float m_FrameCounter;
        private float m_TimeCounter;

        public FpsModule()
        {
            m_ModuleTag = "ISC_FpsModule";
        }

        /// <summary>
        /// Override from Abstract
        /// </summary>
        public override void Init()
        {
            Reset();
            m_UpdatedEveryFrames = true;
        }

        /// <summary>
        /// Override from Abstract
        /// </summary>
        public override void UpdateInfoString()
        {
            // While the window is open only the counters advance and the previous text stays in
            // m_InfoStrBuilder; the call on which the window closes adds neither a frame nor time.
            if (m_TimeCounter < m_RefreshTime)
            {
                m_TimeCounter += Time.unscaledDeltaTime;
                m_FrameCounter++;
                return;
            }

            // Average rate over the window, e.g. 30 frames in 0.5 s gives 60 fps.
            m_LastFramerate = m_FrameCounter / m_TimeCounter;
            // All enabled lines are rebuilt from scratch in the order fps, average, min/max.
            m_InfoStrBuilder.Length = 0;

            // The fps line also runs for the average, and before it, because the average adds up
            // m_FrameTime, which ComputeFpsLine sets.
            if (m_Fps.NeedTocompute() || m_AverageFps.NeedTocompute())
            {
                ComputeFpsLine();
            }
            if (m_AverageFps.NeedTocompute())
            {
                ComputeAverageFpsLine();
            }
            if (m_MinMaxFps.NeedTocompute())
            {
                ComputeMinMaxLine();
            }


            // Resetting only after the lines are built matters because ComputeFpsLine still reads
            // both counters.
            m_FrameCounter = 0;
            m_TimeCounter = 0;
        }

        private void ComputeFpsLine()
        {
            // Window time over frame count in milliseconds, e.g. 0.5 s over 30 frames gives about
            // 16.67 ms.
            m_FrameTime = m_TimeCounter * 1000 / m_FrameCounter;

            if (m_Fps.m_ShowInfo)
            {
                GetFpsLabelColor(m_InfoStrBuilder, (int)m_LastFramerate);
                m_InfoStrBuilder
                    .Append("Fps: ")
                    .Append((int)m_LastFramerate)
                    .Append(" [")
                    .Append(m_FrameTime.ToString("0.00"))
                    .Append(" ms]")
                    .AppendLine(COLORED_LINE_END);
            }
        }

        private void ComputeMinMaxLine()
        {
            // After Reset m_MinFps is float.MaxValue and m_MaxFps is 0, so the first window sets
            // both.
            m_MinFps = Mathf.Min(m_MinFps, m_LastFramerate);
            m_MaxFps = Mathf.Max(m_MaxFps, m_LastFramerate);

            if (m_MinMaxFps.m_ShowInfo)
            {
                m_InfoStrBuilder.AppendFormat(COLORED_LINE_START, m_FpsNormalColor.ToColorTagExt());
                m_InfoStrBuilder
                    .Append("FpsMin: ")
                    .Append((int)m_MinFps)
                    .Append("  FpsMax: ")
                    .Append((int)m_MaxFps)
                    .AppendLine(COLORED_LINE_END);
            }
        }

        private void ComputeAverageFpsLine()
        {
            // Each window adds one sample, so the averages weight every window equally whatever
            // its frame count; windows at 60 and 30 fps average to 45.
            m_AverageFpsSamples++;
            m_AverageFpsTotal += m_LastFramerate;
            m_AverageFrameTimeTotal += m_FrameTime;

            m_CurrentAverageFps = m_AverageFpsSamples == 0 ? 0 : m_AverageFpsTotal / m_AverageFpsSamples;
            m_CurrentAverageFrameTime = m_AverageFpsSamples == 0 ? 0 : m_AverageFrameTimeTotal / m_AverageFpsSamples;

            if (m_AverageFps.m_ShowInfo)
            {
                GetFpsLabelColor(m_InfoStrBuilder, (int)m_CurrentAverageFps);
                m_InfoStrBuilder
                    .Append("FpsAvg: ")
                    .Append((int)m_CurrentAverageFps)
                    .Append(" [")
                    .Append(m_CurrentAverageFrameTime.ToString("0.00"))
                    .Append(" ms]")
                    .AppendLine(COLORED_LINE_END);
            }
        }

        /// <summary>
        /// Appends the opening color tag chosen from the thresholds rather than returning a color;
        /// the caller must close it with COLORED_LINE_END.
        /// </summary>
        private void GetFpsLabelColor(StringBuilder aStringBuilder, int aFpsValue)
        {
            if (aFpsValue < m_FpsCriticalTreshold)
            {
                aStringBuilder.AppendFormat(COLORED_LINE_START, m_FpsCriticalColor.ToColorTagExt());
            }
            else if (aFpsValue < m_FpsWarningTreshold)
            {
                aStringBuilder.AppendFormat(COLORED_LINE_START, m_FpsWarningColor.ToColorTagExt());
            }
            else
            {
                aStringBuilder.AppendFormat(COLORED_LINE_START, m_FpsNormalColor.ToColorTagExt());
            }
        }

        /// <summary>
        /// Override from Abstract
        /// </summary>
        public override Dictionary<string, string> GetLoggedInfo()
        {
            // Only sections whose m_LogToFile is set add columns, so an empty dictionary is
            // returned when none is enabled; values come from the last completed window.
            Dictionary<string, string> listOfInfo = new Dictionary<string, string>();

            if (m_Fps.m_LogToFile)
            {
                listOfInfo.Add(FPS_COLUMN_HEADER, ((int)m_LastFramerate).ToString());
                listOfInfo.Add(FRAME_TIME_COLUMN_HEADER, m_FrameTime.ToString("0.00"));
            }
            if (m_MinMaxFps.m_LogToFile)
            {
                listOfInfo.Add(MIN_FPS_COLUMN_HEADER, ((int)m_MinFps).ToString());
                listOfInfo.Add(MAX_FPS_COLUMN_HEADER, ((int)m_MaxFps).ToString());
            }
            if (m_AverageFps.m_LogToFile)
            {
                listOfInfo.Add(AVG_FPS_COLUMN_HEADER, ((int)m_CurrentAverageFps).ToString());
                listOfInfo.Add(AVG_FRAME_TIME_COLUMN_HEADER, m_CurrentAverageFrameTime.ToString("0.00"));
            }

            return listOfInfo;
        }

        /// <summary>
        /// Override from Abstract
        /// </summary>
        public override void Reset()
        {
            // Leaves the window counters and m_LastFramerate untouched, so the current window
            // carries on.
            m_AverageFpsSamples = 0;
            m_AverageFpsTotal = 0;
            m_AverageFrameTimeTotal = 0;
            m_MinFps = float.MaxValue;
            m_MaxFps = 0;
        }

    }
}
