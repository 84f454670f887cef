/*
 * Writes stats snapshots from every module as semicolon-separated rows into a CSV file under the
 * application's persistent data folder. Init opens or creates the file and writes a block of
 * system information only when the file is new. It then appends three blank lines and a fresh
 * header row, so each session adds its own section. TakeSnapshot does nothing until Init has
 * opened the file; after that, each call asks the module getter for every module's logged values,
 * widens the header row in place when a value name is new, and appends one row. Column names
 * persist in a dictionary between snapshots, and the stream stays open until Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AllalorEngine.Extension.Unity;

using AllalorEngine.Logging;

using UnityEngine;
using UnityEngine.UI;



namespace DorreZo {

    public class IglooStatsConsoleCsvReport : IIglooStatsConsoleReporter {
        /// <summary>
        /// The path is built from persistentDataPath and the Init path with nothing between them.
        /// With a data path "/data" and a path "/logs" the file is
        /// "/data/logs/StatsConsoleReport.csv"; with an empty path it is
        /// "/data/StatsConsoleReport.csv".
        /// </summary>
        private const string LOG_FILEPATH = "{0}{1}/StatsConsoleReport.csv";

        #region Fields
        private static TaggedLogger m_Logger = TaggedLogger.Get(typeof(IglooStatsConsoleCsvReport).ToString());

        private FileStream m_LogFilestream;
        /// <summary>
        /// Collects every text passed through WriteToLogFile, even when no stream is open; column
        /// names inserted by InsertInFile never reach it.
        /// </summary>
        private StringBuilder m_PersistentStringBuilder;
        /// <summary>
        /// Maps each column name seen in this session to its value for the row being built; values
        /// go back to empty after each row.
        /// </summary>
        private Dictionary<string, string> m_ColumnHeaderDictionary;
        /// <summary>
        /// Byte offset just past the last header cell; it stays valid only because every other
        /// write lands after it.
        /// </summary>
        private long m_ColumnHeaderIndexInFile;
        /// <summary>
        /// Names that are new in the current snapshot and still have to be inserted into the header
        /// row.
        /// </summary>
        private List<string> m_ColumnToAdd = new List<string>();

        private Func<Dictionary<string, AbstractIglooStatsModule>> m_ModuleListGetter;
        #endregion

        public void Init(string aLogFilePath, Func<Dictionary<string, AbstractIglooStatsModule>> aModuleListGetter) {
            m_ModuleListGetter = aModuleListGetter;
            m_ColumnHeaderDictionary = new Dictionary<string, string>();
            m_PersistentStringBuilder = new StringBuilder();
            // A failure while opening or writing is only logged; if the stream was never opened,
            // TakeSnapshot later returns without writing.
            try {
                CheckForCsvFile(aLogFilePath);
                WriteColumnHeaders();

            } catch (Exception e) {
                m_Logger.LogError(e.Message);
            }
        }

        private void CheckForCsvFile(string aLogFilePath = "") {

            string tmpPath = string.Format(LOG_FILEPATH, Application.persistentDataPath, aLogFilePath);

            //ensure that the filepath exist
            Directory.CreateDirectory(Path.GetDirectoryName(tmpPath));

            // Checked before opening, because OpenOrCreate makes the file exist either way.
            bool needsToWriteHeader = !File.Exists(tmpPath);

            m_LogFilestream = File.Open(tmpPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

            //if file doesnt exist, write the system info header at the beginning of the file
            if (needsToWriteHeader) {
                WriteSystemInfoHeader();
            }
            // Moving to the end keeps the rows of earlier sessions and makes the new header row
            // come after them.
            m_LogFilestream.Position = m_LogFilestream.Length;
        }

        /// <summary>
        /// Uses the same static line builders as SystemInfoModule, minus the version line, so a new
        /// file starts with a description of the machine.
        /// </summary>
        protected virtual void WriteSystemInfoHeader() {
            StringBuilder tmpStringBuilder = new StringBuilder();
            SystemInfoModule.ComputeOsLine(tmpStringBuilder);
            SystemInfoModule.ComputeUnityPlayerLine(tmpStringBuilder);
            SystemInfoModule.ComputeCpuLine(tmpStringBuilder);
            SystemInfoModule.ComputeGpuNameLine(tmpStringBuilder);
            SystemInfoModule.ComputeGpuVersionLine(tmpStringBuilder);
            SystemInfoModule.ComputeGpuSpecLine(tmpStringBuilder);
            SystemInfoModule.ComputeRamLine(tmpStringBuilder);
            SystemInfoModule.ComputeScreenInfoLine(tmpStringBuilder);

            WriteToLogFile(tmpStringBuilder);
        }

        private void WriteColumnHeaders() {
            StringBuilder tmpStringBuilder = new StringBuilder();
            tmpStringBuilder.AppendLine().AppendLine().AppendLine().Append("TAG;realtimeSinceStartup;StatsReset;");
            WriteToLogFile(tmpStringBuilder);
            // Position just after the last header cell, where InsertInFile splices new column
            // names.
            m_ColumnHeaderIndexInFile = m_LogFilestream.Position;
        }

        public void TakeSnapshot(string aHeader, bool aResetStats = false) {
            // Returns silently when Init was never called or failed to open the file.
            if (m_LogFilestream == null || m_ModuleListGetter == null) return;
            StringBuilder tmpStringBuilder = new StringBuilder();

            ComputeSnapshotHeader(aHeader, tmpStringBuilder, aResetStats);

            Dictionary<string, AbstractIglooStatsModule> tmpModuleDict =
                m_ModuleListGetter.Invoke();
            foreach (var tmpModule in tmpModuleDict) {
                Dictionary<string, string> tmpLogInfo = tmpModule.Value.GetLoggedInfo();
                if (tmpLogInfo != null)
                    foreach (KeyValuePair<string, string> tmpKeyValuePair in tmpLogInfo) {
                        // A name seen for the first time becomes a new column and later snapshots
                        // reuse it; a name missing from a snapshot gets an empty cell, because
                        // values are cleared after each row.
                        if (!m_ColumnHeaderDictionary.ContainsKey(tmpKeyValuePair.Key)) {
                            m_ColumnHeaderDictionary.Add(tmpKeyValuePair.Key, "");
                            m_ColumnToAdd.Add(tmpKeyValuePair.Key);
                        }
                        m_ColumnHeaderDictionary[tmpKeyValuePair.Key] = tmpKeyValuePair.Value;
                    }
                // With aResetStats, averages and min/max then cover only the interval since this
                // snapshot.
                if (aResetStats) tmpModule.Value.Reset();
            }

            if (m_ColumnToAdd.Count > 0) {
                AddNewColumn();
            }

            // The keys are copied so the loop can write to the dictionary while iterating over
            // them.
            List<string> tmpColumnList = new List<string>(m_ColumnHeaderDictionary.Keys);
            foreach (string tmpHeaderStr in tmpColumnList) {
                tmpStringBuilder.Append(m_ColumnHeaderDictionary[tmpHeaderStr]).Append(";");
                m_ColumnHeaderDictionary[tmpHeaderStr] = "";
            }

            WriteToLogFile(tmpStringBuilder);
        }

        /// <summary>
        /// Joins the pending names as "A;B;" and inserts them after the existing header cells, then
        /// empties the pending list so the same names are not inserted twice.
        /// </summary>
        private void AddNewColumn() {
            StringBuilder tmpStringBuilder = new StringBuilder();
            for (int i = 0; i < m_ColumnToAdd.Count; i++) {
                tmpStringBuilder.Append(m_ColumnToAdd[i]).Append(";");
            }

            InsertInFile(tmpStringBuilder);

            m_ColumnToAdd.Clear();
        }

        private void ComputeSnapshotHeader(string aHeader, StringBuilder aStringBuilder, bool aResetStats) {
            // Each row starts on a new line with the tag, the seconds since startup and the reset
            // flag, matching the first three header cells.
            aStringBuilder.AppendLine().Append(aHeader).Append(";").Append(Time.realtimeSinceStartup).Append(";").Append(aResetStats.ToString()).Append(";");
        }

        private void WriteToLogFile(StringBuilder aStrBuilder) {
            m_PersistentStringBuilder.Append(aStrBuilder);

            if (m_LogFilestream == null) return;

            // Write to file
            byte[] info = new UTF8Encoding(true).GetBytes(aStrBuilder.ToString());
            m_LogFilestream.Write(info, 0, info.Length);
            // Flushed after every write, so the file holds each row even if the app stops without
            // calling Dispose.
            m_LogFilestream.Flush();
        }

        /// <summary>
        /// Shifts everything after the header offset to the right to make room for the new names.
        /// With the offset at 100, a 150-byte file and "A;B;", it reads the 50-byte tail, writes 4
        /// bytes at 100, moves the offset to 104 and rewrites the tail. The file is then 154 bytes
        /// long and the position sits at its end.
        /// </summary>
        private void InsertInFile(StringBuilder aStrBuilder) {
            // Write to file
            byte[] info = new UTF8Encoding(true).GetBytes(aStrBuilder.ToString());
            byte[] remainingStream = new byte[m_LogFilestream.Length - m_ColumnHeaderIndexInFile];
            m_LogFilestream.Position = m_ColumnHeaderIndexInFile;

            int numRead = m_LogFilestream.Read(remainingStream, 0, (int) (m_LogFilestream.Length - m_ColumnHeaderIndexInFile));
            m_LogFilestream.Position = m_ColumnHeaderIndexInFile;
            m_LogFilestream.Write(info, 0, info.Length);
            // Updated before the tail is written back, so the next insertion lands after these
            // names.
            m_ColumnHeaderIndexInFile = m_LogFilestream.Position;
            // When the header row is the end of the file, nothing follows it and only the names
            // are written.
            if (numRead > 0) {
                m_LogFilestream.Write(remainingStream, 0, remainingStream.Length);
            }
        }

        public void Dispose() {
            if (m_LogFilestream != null) {
                m_LogFilestream.Close();
            }
        }

    }
}
