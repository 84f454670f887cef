/*
 * Defines the base that every stats module derives from: a module fills the shared
 * m_InfoStrBuilder through UpdateInfoString, exposes it through InfoStrBuilder, and reports
 * key/value pairs for file logging through GetLoggedInfo. Init must run before the other calls,
 * and the UpdatedEveryFrames flag tells the caller whether UpdateInfoString has to be called each
 * frame.
 */
using System.Collections.Generic;
using System.Text;
using AllalorEngine.Extension.Unity;
using UnityEngine;

namespace DorreZo
{
    /// <summary>
    /// Parent class for a new module.
    /// Need to implement <code>UpdateInfoString()</code> to compute and update the InfoStrBuilder property.
    /// Call <code>ComputeColoredLine()</code> to create the string.
    /// </summary>
    public abstract class AbstractIglooStatsModule : MonoBehaviour
    {
        /// <summary>
        /// Format string whose {0} receives the color tag value; every line opened with it must be
        /// closed with COLORED_LINE_END so the rich-text tags stay balanced.
        /// </summary>
        protected const string COLORED_LINE_START = "<color={0}><b>";
        protected const string COLORED_LINE_END = "</b></color>";

        protected bool m_UpdatedEveryFrames = false;
        protected StringBuilder m_InfoStrBuilder = new StringBuilder();
        protected Color m_DefaultColor;
        protected string m_ModuleTag;

        public virtual string ModuleTag
        {
            get { return m_ModuleTag; }
        }

        public bool UpdatedEveryFrames
        {
            get { return m_UpdatedEveryFrames; }
        }

        public virtual StringBuilder InfoStrBuilder
        {
            get { return m_InfoStrBuilder; }
        }

        public Color DefaultColor
        {
            get { return m_DefaultColor; }
            set { m_DefaultColor = value; }
        }

        public abstract void Init();
        public abstract void UpdateInfoString();
        public abstract Dictionary<string, string> GetLoggedInfo();

        [System.Obsolete("Use UpdateInfoString instead.")]
        public void UpdateInfo()
        {
            UpdateInfoString();
        }

        public virtual void Reset() { }

        /// <summary>
        /// Appends to the given builder without clearing it and adds no newline, so callers decide
        /// how lines are separated.
        /// </summary>
        public void ComputeColoredLine(StringBuilder aStrBuilder, string aString, Color aColor)
        {
            aStrBuilder
                .AppendFormat(COLORED_LINE_START, aColor.ToColorTagExt())
                .Append(aString)
                .Append(COLORED_LINE_END);
        }
    }
}
