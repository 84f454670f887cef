using System;
using System.Collections.Generic;

using AllalorEngine.Logging;

using UnityEngine;
using UnityEngine.UI;



namespace DorreZo {

    /// <summary>
    /// One reporter per stats console; Init must precede TakeSnapshot, and Dispose releases the
    /// file.
    /// </summary>
    public interface IIglooStatsConsoleReporter {
        /// <summary>
        /// Init the reporter, called when starting the stats console
        /// </summary>
        /// <param name="aLogFilePath">path of the log file, passed from the configuration script attached to the stats console in scene</param>
        /// <param name="aModuleListGetter">a func to retrieve the current list of available modules</param>
        void Init(string aLogFilePath, Func<Dictionary<string, AbstractIglooStatsModule>> aModuleListGetter);
        /// <summary>
        /// Take a snapshot of the modules state
        /// </summary>
        /// <param name="aHeader">the tag which will be written in the file</param>
        /// <param name="aResetStats">whether the stats are reset when the snapshot is taken</param>
        void TakeSnapshot(string aHeader, bool aResetStats = false);
        /// <summary>
        /// Releases the reporter's resources
        /// </summary>
        void Dispose();
    }
}
