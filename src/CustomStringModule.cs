using System;
using System.Collections.Generic;
using System.Text;
using AllalorEngine.Extension.Unity;
using UnityEngine;

namespace DorreZo
{
    /// <summary>
    /// This module allow you to log and print a custom string in the statsConsole
    /// </summary>
    public class CustomStringModule : AbstractIglooStatsModule
    {
        [Serializable]
        public class CustomStringParam
        {
            public string m_ModuleTag;
            public StatsModuleComponent m_LogViewSettings = new StatsModuleComponent();
            public string m_CustomString;
            public Color m_FontColor = Color.black;

            [HideInInspector]
            public float m_RefreshTime = 0.5f;
            public Func<string> m_UpdateInfoFunc;
        }

        public bool IsLogged
        {
            get
            {
                return m_CustomStringParam.m_LogViewSettings.m_LogToFile;
            }
            set
            {
                m_CustomStringParam.m_LogViewSettings.m_LogToFile = value;
            }
        }

        public bool IsDisplayed
        {
            get
            {
                return m_CustomStringParam.m_LogViewSettings.m_ShowInfo;
            }
            set
            {
                m_CustomStringParam.m_LogViewSettings.m_ShowInfo = value;
                InitStringBuilder();
            }
        }

        public CustomStringParam m_CustomStringParam;

        private float m_TimeCounter;

        public override string ModuleTag
        {
            get
            {
                // Falls back to the tag in the param block, so a module set up in the Inspector
                // without an Init(CustomStringParam) call still reports a tag.
                if(string.IsNullOrEmpty(m_ModuleTag) && m_CustomStringParam != null)
                {
                    m_ModuleTag = m_CustomStringParam.m_ModuleTag;
                }
                return m_ModuleTag;
            }
        }

        public void Init(CustomStringParam aParam)
        {
            m_ModuleTag = aParam.m_ModuleTag;
            m_CustomStringParam = aParam;
            // A module with an update function is polled each frame; a fixed string is built once
            // here and then only changes through SetInfoString.
            m_UpdatedEveryFrames = m_CustomStringParam.m_UpdateInfoFunc != null;
            m_DefaultColor = m_CustomStringParam.m_FontColor;
            InitStringBuilder();
        }

        // For the custom version of the init, use Init(CustomStringParam aParam)
        public override void Init()
        {
            m_UpdatedEveryFrames = m_CustomStringParam.m_UpdateInfoFunc != null;
            m_DefaultColor = m_CustomStringParam.m_FontColor;
            InitStringBuilder();
        }

        private void InitStringBuilder()
        {
            // Modules with an update function build their text in UpdateInfoString, so this only
            // fills the builder for fixed strings.
            if (!m_UpdatedEveryFrames)
            {
                m_InfoStrBuilder.Length = 0;
                m_InfoStrBuilder
                    .AppendFormat(COLORED_LINE_START, m_DefaultColor.ToColorTagExt())
                    .Append(ModuleTag)
                    .Append(" : ")
                    .Append(m_CustomStringParam.m_CustomString)
                    .AppendLine(COLORED_LINE_END);
            }
        }

        /// <summary>
        /// Override from Abstract
        /// </summary>
        public override void UpdateInfoString()
        {
            if (m_CustomStringParam.m_UpdateInfoFunc != null)
            {
                // Text stays empty until the counter first reaches m_RefreshTime; with the default
                // 0.5 s the first line shows about half a second after Init.
                if (m_TimeCounter < m_CustomStringParam.m_RefreshTime)
                {
                    m_TimeCounter += Time.unscaledDeltaTime;
                    return;
                }

                // The counter restarts from zero once the line is rebuilt, so the function runs at
                // most once per refresh period, not once per frame.
                m_InfoStrBuilder.Length = 0;
                m_InfoStrBuilder
                    .AppendFormat(COLORED_LINE_START, m_DefaultColor.ToColorTagExt())
                    .Append(ModuleTag)
                    .Append(" : ")
                    .Append(m_CustomStringParam.m_UpdateInfoFunc())
                    .AppendLine(COLORED_LINE_END);

                m_TimeCounter = 0;
            }
        }

        /// <summary>
        /// Override from Abstract
        /// </summary>
        public override Dictionary<string, string> GetLoggedInfo()
        {
            // Returns null rather than an empty dictionary when logging is off, so callers must
            // check for null.
            if (IsLogged)
            {
                Dictionary<string, string> listOfInfo = new Dictionary<string, string>();
                if (m_CustomStringParam.m_UpdateInfoFunc != null)
                {
                    // Calls the update function again instead of reusing the displayed text, so
                    // the logged value can differ from the one on screen.
                    listOfInfo.Add(ModuleTag, m_CustomStringParam.m_UpdateInfoFunc());
                }
                else
                {
                    listOfInfo.Add(ModuleTag, m_CustomStringParam.m_CustomString);
                }
                return listOfInfo;
            }
            return null;
        }

        /// <summary>
        /// <para>Set the string to display on the statsConsole (using the default color)</para>
        /// This method does nothing when <see cref="AbstractIglooStatsModule.UpdatedEveryFrames"/> is true.
        /// </summary>
        /// <param name="aOutput">The desired string</param>
        public void SetInfoString(StringBuilder aOutput)
        {
            SetInfoString(aOutput, m_DefaultColor);
        }

        /// <summary>
        /// <para>Set the string to display on the statsConsole (using the default color)</para>
        /// This method does nothing when <see cref="AbstractIglooStatsModule.UpdatedEveryFrames"/> is true.
        /// </summary>
        /// <param name="aOutput">The desired string</param>
        public void SetInfoString(string aOutput)
        {
            SetInfoString(new StringBuilder(aOutput), m_DefaultColor);
        }

        /// <summary>
        /// <para>Set the string to display on the statsConsole (using the given color)</para>
        /// This method does nothing when <see cref="AbstractIglooStatsModule.UpdatedEveryFrames"/> is true.
        /// </summary>
        /// <param name="aOutput">The desired string</param>
        /// <param name="aStringColor">The desired color</param>
        public void SetInfoString(string aOutput, Color aStringColor)
        {
            SetInfoString(new StringBuilder(aOutput), aStringColor);
        }

        /// <summary>
        /// <para>Set the string to display on the statsConsole (using the given color)</para>
        /// This method does nothing when <see cref="AbstractIglooStatsModule.UpdatedEveryFrames"/> is true.
        /// </summary>
        /// <param name="aOutput">The desired string</param>
        /// <param name="aStringColor">The desired color</param>
        public void SetInfoString(StringBuilder aOutput, Color aStringColor)
        {
            // Keeps the raw text so GetLoggedInfo logs what was last set; the display line uses
            // the given colour, but InitStringBuilder later rebuilds with the default colour.
            m_CustomStringParam.m_CustomString = aOutput.ToString();
            m_InfoStrBuilder.Length = 0;
            m_InfoStrBuilder
                .AppendFormat(COLORED_LINE_START, aStringColor.ToColorTagExt())
                .Append(ModuleTag)
                .Append(" : ")
                .Append(aOutput)
                .AppendLine(COLORED_LINE_END);
        }

        private readonly StringBuilder m_EmptyStr = new StringBuilder();
        public override StringBuilder InfoStrBuilder
        {
            get
            {
                // A hidden module returns a shared empty builder, so the console appends nothing
                // while the stored line is kept.
                return (IsDisplayed) ? m_InfoStrBuilder : m_EmptyStr;
            }
        }
    }
}
