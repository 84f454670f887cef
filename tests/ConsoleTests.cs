using System;
using System.IO;
using AllalorEngine.Logging;
using DorreZo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The console's instance, Time and the debug-build flag are static, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorreZo.Tests {

    /// <summary>
    /// Plays the engine's part: one GameObject holding the console and its modules, Awake then
    /// Update frames through SendMessage, with a fixed frame time.
    /// </summary>
    public class ConsoleTests : IDisposable {
        private readonly GameObject m_GameObject = new GameObject("StatsConsole");
        private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ConsoleTests() {
            Application.persistentDataPath = m_DataPath;
            AllalorEngine.Logging.Debug.isDebugBuild = true;
            Time.unscaledDeltaTime = 1f / 32;
        }

        public void Dispose() {
            UnityEngine.Object.Destroy(m_GameObject);
            if (Directory.Exists(m_DataPath)) Directory.Delete(m_DataPath, true);
        }

        private IglooStatsConsole Start() {
            IglooStatsConsole tmpConsole = m_GameObject.AddComponent<IglooStatsConsole>();
            m_GameObject.SendMessage("Awake");
            return tmpConsole;
        }

        private void Frames(int aCount) {
            for (int i = 0; i < aCount; i++) m_GameObject.SendMessage("Update");
        }

        private Text Label() {
            return m_GameObject.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>();
        }

        [Fact]
        public void FpsModuleShowsTheRateOfTheFrames() {
            m_GameObject.AddComponent<FpsModule>();
            Start();
            // 1/32 s a frame: 16 frames fill the 0.5 s period, the 17th shows 32 fps.
            Frames(17);
            Assert.Contains("Fps: 32 [31.25 ms]", Label().text);
        }
    }
}
