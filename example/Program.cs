// Plays the engine's part for the stats console: the scene that holds it, Awake, a frame loop of
// about two seconds, then OnDestroy. Usage: dotnet run --project example -- [data folder]
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace DorreZo.Example {

    public static class Program {
        public static void Main(string[] aArgs) {
            // The first argument, else the working directory, made absolute; the report path
            // printed at the end is built on it.
            Application.persistentDataPath = Path.GetFullPath(aArgs.Length > 0 ? aArgs[0] : ".");

            // The scene: one GameObject with the modules and the console.
            GameObject tmpGameObject = new GameObject("StatsConsole");
            tmpGameObject.AddComponent<FpsModule>().m_Fps.m_LogToFile = true;
            tmpGameObject.AddComponent<MemoryStatsModule>().m_MemoryAlloc.m_LogToFile = true;
            SystemInfoModule tmpSystemInfo = tmpGameObject.AddComponent<SystemInfoModule>();
            tmpSystemInfo.m_OsInfo = true;
            tmpSystemInfo.m_UnityPlayerInfo = true;
            tmpSystemInfo.m_IglooVersion = true;
            tmpSystemInfo.m_CpuInfo = true;
            tmpSystemInfo.m_GpuName = true;
            tmpSystemInfo.m_GpuVersion = true;
            tmpSystemInfo.m_GpuSpec = true;
            tmpSystemInfo.m_RamInfo = true;
            tmpSystemInfo.m_ScreenInfo = true;
            IglooStatsConsole tmpConsole = tmpGameObject.AddComponent<IglooStatsConsole>();
            tmpConsole.m_DefaultConfig.m_UseLogFile = true;
            // Runs Awake on each component in the order they were added, so every setting above is
            // in place first.
            tmpGameObject.SendMessage("Awake");

            // What a game's own script would add.
            int tmpFrameCount = 0;
            tmpConsole.AddCustomString("Level", "Example", Color.white, true);
            // The getter runs once per 0.5 s refresh, so the line shows the frame count as of its
            // last refresh.
            tmpConsole.AddUpdatedCustomString("Frame", () => tmpFrameCount.ToString(), 0.5f, Color.white, true);

            Stopwatch tmpClock = Stopwatch.StartNew();
            TimeSpan tmpLastFrame = TimeSpan.Zero;
            while (tmpClock.Elapsed.TotalSeconds < 2) {
                Thread.Sleep(16);
                // Real time since the previous frame: about 16 ms plus the sleep's overshoot, with
                // the first frame counted from the clock's start.
                Time.unscaledDeltaTime = (float) (tmpClock.Elapsed - tmpLastFrame).TotalSeconds;
                tmpLastFrame = tmpClock.Elapsed;
                tmpFrameCount++;
                tmpGameObject.SendMessage("Update");
            }

            tmpConsole.TakeSnapShot("Example");
            // Canvas (first child), then its root (first child), then the label, which comes
            // second after the background.
            Text tmpLabel = tmpGameObject.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>();
            Console.WriteLine(tmpLabel.text);
            Console.WriteLine();
            Console.WriteLine("CSV report: " + Application.persistentDataPath + tmpConsole.m_DefaultConfig.m_LogFilePath + "/StatsConsoleReport.csv");
            // Runs OnDestroy, which releases the report file.
            UnityEngine.Object.Destroy(tmpGameObject);
        }
    }
}
