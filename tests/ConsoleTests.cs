using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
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
        /// <summary>
        /// Tags made from Color.green, yellow and red: yellow's 0.92 * 255 = 234.6 rounds to 235
        /// (EB), and 0.016 * 255 = 4.08 rounds to 4 (04).
        /// </summary>
        private const string GREEN = "<color=#00FF00FF><b>";
        private const string YELLOW = "<color=#FFEB04FF><b>";
        private const string RED = "<color=#FF0000FF><b>";

        private readonly GameObject m_GameObject = new GameObject("StatsConsole");
        private readonly IglooStatsConsole m_Console;
        /// <summary>
        /// A fresh folder for each test instance; nothing creates it unless the console writes a
        /// log file, which SnapshotWithoutLogFileOnlyWarns relies on.
        /// </summary>
        private readonly string m_DataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ConsoleTests() {
            // Both are static: the path must point at this test's folder, and the debug flag must
            // be reset because the release-build test sets it to false.
            Application.persistentDataPath = m_DataPath;
            AllalorEngine.Logging.Debug.isDebugBuild = true;
            m_Console = m_GameObject.AddComponent<IglooStatsConsole>();
        }

        public void Dispose() {
            // After Csv has already destroyed the object, its component list is empty, so this
            // second Destroy does nothing.
            UnityEngine.Object.Destroy(m_GameObject);
            if (Directory.Exists(m_DataPath)) Directory.Delete(m_DataPath, true);
        }

        /// <summary>
        /// Frames at the given frame time until the modules' 0.5 s refresh period has passed and
        /// the next frame has rebuilt their lines.
        /// </summary>
        private void Period(float aFrameTime = 1f / 32) {
            Time.unscaledDeltaTime = aFrameTime;
            // The bound is inclusive: at 1/32 s, 0.5 * 32 = 16, so i runs from 0 to 16, which
            // makes 17 frames; at 1/16 s that is 9 frames, and at 1/8 s it is 5.
            for (int i = 0; i <= 0.5f / aFrameTime; i++) m_GameObject.SendMessage("Update");
        }

        private GameObject Root() {
            // The canvas is the console object's first child, and the root that holds the UI is
            // the canvas's first child.
            return m_GameObject.transform.GetChild(0).GetChild(0).gameObject;
        }

        private RectTransform Ui(int aIndex) {
            // Index 0 is the background image and index 1 is the label.
            return (RectTransform) Root().transform.GetChild(aIndex);
        }

        private string Label() {
            return Ui(1).GetComponent<Text>().text;
        }

        /// <summary>
        /// The report's lines, read once the console has released the file.
        /// </summary>
        private string[] Csv() {
            // Destroy runs the console's OnDestroy so the file is released before it is read; the
            // object is unusable after this.
            UnityEngine.Object.Destroy(m_GameObject);
            return File.ReadAllLines(Path.Combine(m_DataPath, "StatsConsoleLogFiles", "StatsConsoleReport.csv"));
        }

        private static string[] Row(string[] aCsv, string aTag) {
            // Single fails when the tag's row is missing or repeated; because each row ends in
            // ';', the last cell of the split is always empty.
            return aCsv.Single(aLine => aLine.StartsWith(aTag + ";")).Split(';');
        }

        [Fact]
        public void StartRegistersTheModulesAndShowsTheirLines() {
            m_GameObject.AddComponent<FpsModule>();
            CustomStringModule tmpUntagged = m_GameObject.AddComponent<CustomStringModule>();
            tmpUntagged.m_CustomStringParam.m_CustomString = "hello";
            m_GameObject.SendMessage("Awake");

            Assert.Same(m_Console, IglooStatsConsole.Instance);
            // A module with no tag that is present at Awake is registered under this generated
            // tag.
            Assert.Same(tmpUntagged, m_Console.GetModule("CustomString_0"));
            Assert.True(Root().activeSelf);
            // 1/32 s a frame: 16 frames fill the 0.5 s period, the 17th shows 32 fps.
            Period();
            // 1 / (1/32 s) = 32 fps, and 1000 / 32 = 31.25 ms.
            Assert.Contains("Fps: 32 [31.25 ms]", Label());
            Assert.Contains(" : hello", Label());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ReleaseBuildDestroysTheConsoleUnlessShownInRelease(bool aShowInRelease) {
            // With a release build, Awake destroys the console component unless m_ShowInRelease is
            // set.
            AllalorEngine.Logging.Debug.isDebugBuild = false;
            m_Console.m_DefaultConfig.m_ShowInRelease = aShowInRelease;
            m_GameObject.SendMessage("Awake");

            Assert.Equal(aShowInRelease, IglooStatsConsole.IsInstantiated);
            Assert.Equal(aShowInRelease, m_GameObject.GetComponent<IglooStatsConsole>() != null);
        }

        [Theory]
        [InlineData(false, 12)]
        [InlineData(true, 30)]
        public void PlatformConfigOfThisPlatformElseTheDefault(bool aThisPlatformListed, int aFontSize) {
            // Another platform's entry, with font size 20, must never apply; when no entry matches
            // this platform, the default size of 12 is used.
            RuntimePlatform tmpOther = Application.platform == RuntimePlatform.WindowsPlayer ? RuntimePlatform.LinuxPlayer : RuntimePlatform.WindowsPlayer;
            m_Console.m_PlatformConfigList.Add(new IglooStatsConsoleConfig { m_RuntimePlatform = tmpOther, m_Config = new IglooStatsConsoleConfig.Config { m_FontSize = 20 } });
            if (aThisPlatformListed) {
                m_Console.m_PlatformConfigList.Add(new IglooStatsConsoleConfig { m_RuntimePlatform = Application.platform, m_Config = new IglooStatsConsoleConfig.Config { m_FontSize = 30 } });
            }
            m_GameObject.SendMessage("Awake");

            Assert.Equal(aFontSize, Ui(1).GetComponent<Text>().fontSize);
        }

        [Fact]
        public void VisibleHidesTheUiAndStopsTheLabel() {
            m_GameObject.SendMessage("Awake");
            // Hidden before the string is added: the root goes inactive and the label keeps its
            // empty text through the period.
            m_Console.Visible = false;
            m_Console.AddCustomString("Level", "Example", Color.white);
            Period();

            Assert.False(Root().activeSelf);
            Assert.Equal("", Label());

            m_Console.Visible = true;
            Period();
            Assert.True(Root().activeSelf);
            Assert.Contains("Level : Example", Label());
        }

        [Theory]
        [InlineData(IglooStatsConsoleConfig.EConsolePosition.TopLeft, TextAnchor.UpperLeft, 0, 1)]
        [InlineData(IglooStatsConsoleConfig.EConsolePosition.TopRight, TextAnchor.UpperRight, 1, 1)]
        [InlineData(IglooStatsConsoleConfig.EConsolePosition.BottomLeft, TextAnchor.LowerLeft, 0, 0)]
        [InlineData(IglooStatsConsoleConfig.EConsolePosition.BottomRight, TextAnchor.LowerRight, 1, 0)]
        public void PositionSetsTheLabelCornerAndTheBackgroundFramesIt(IglooStatsConsoleConfig.EConsolePosition aPosition, TextAnchor aAlignment, float aCornerX, float aCornerY) {
            m_Console.m_DefaultConfig.m_ConsolePosition = aPosition;
            m_Console.m_DefaultConfig.m_XPositionOffset = 30;
            m_Console.m_DefaultConfig.m_YPositionOffset = 20;
            m_GameObject.SendMessage("Awake");
            RectTransform tmpLabel = Ui(1);
            RectTransform tmpBackground = Ui(0);
            // Offsets point inward from the corner: +1 from a left or bottom edge, -1 from the other.
            float tmpSignX = 1 - 2 * aCornerX;
            float tmpSignY = 1 - 2 * aCornerY;

            Assert.Equal(aAlignment, tmpLabel.GetComponent<Text>().alignment);
            Assert.Equal(new Vector2(aCornerX, aCornerY), tmpLabel.pivot);
            Assert.Equal(new Vector2(aCornerX, aCornerY), tmpLabel.anchorMin);
            Assert.Equal(new Vector2(aCornerX, aCornerY), tmpLabel.anchorMax);
            // For example, TopRight gives signs of -1 and -1, so the position is (-30, -20).
            Assert.Equal(new Vector2(30 * tmpSignX, 20 * tmpSignY), tmpLabel.anchoredPosition);

            // The label's size is the text's, which a renderer would measure.
            tmpLabel.sizeDelta = new Vector2(100, 40);
            m_GameObject.SendMessage("Update");
            Assert.Equal(tmpLabel.pivot, tmpBackground.pivot);
            Assert.Equal(tmpLabel.anchorMin, tmpBackground.anchorMin);
            // The background is the label's size plus 20 on each axis (100x40 becomes 120x60) and
            // its offsets are 10 smaller (30 becomes 20, 20 becomes 10), so it reaches 10 past the
            // label on every side.
            Assert.Equal(new Vector2(120, 60), tmpBackground.sizeDelta);
            Assert.Equal(new Vector2(20 * tmpSignX, 10 * tmpSignY), tmpBackground.anchoredPosition);
        }

        [Fact]
        public void FpsModuleShowsRatesInThresholdColoursAndLogsThem() {
            FpsModule tmpFps = m_GameObject.AddComponent<FpsModule>();
            tmpFps.m_Fps.m_LogToFile = tmpFps.m_AverageFps.m_LogToFile = tmpFps.m_MinMaxFps.m_LogToFile = true;
            m_Console.m_DefaultConfig.m_UseLogFile = true;
            m_GameObject.SendMessage("Awake");

            Period(1f / 32);
            // At 32 fps the line is green, at 16 fps yellow, and at 8 fps red.
            Assert.Contains(GREEN + "Fps: 32 [31.25 ms]", Label());
            Period(1f / 16);
            Assert.Contains(YELLOW + "Fps: 16 [62.50 ms]", Label());
            // The average is over the periods so far: (32 + 16) / 2 = 24 fps, and (31.25 + 62.5) /
            // 2 = 46.875, shown as 46.88 ms.
            Assert.Contains(GREEN + "FpsAvg: 24 [46.88 ms]", Label());
            Assert.Contains("FpsMin: 16  FpsMax: 32", Label());
            Period(1f / 8);
            Assert.Contains(RED + "Fps: 8 [125.00 ms]", Label());

            m_Console.TakeSnapShot("A");
            string[] tmpCsv = Csv();
            Assert.Contains("TAG;realtimeSinceStartup;StatsReset;Fps;FrameTime (ms);MinFps;MaxFps;AvgFps;AvgFrameTime (ms);", tmpCsv);
            // Fps 8 and 125 ms from the last period, min 8 and max 32, then the averages: the mean
            // of 32, 16 and 8, which is 18.67, appears as 18, and (31.25 + 62.5 + 125) / 3 = 72.92
            // ms.
            Assert.Equal(new[] { "8", "125.00", "8", "32", "18", "72.92", "" }, Row(tmpCsv, "A").Skip(3));
        }

        [Fact]
        public void FpsAverageKeepsItsFrameTimeWithTheFpsLineOff() {
            FpsModule tmpFps = m_GameObject.AddComponent<FpsModule>();
            tmpFps.m_Fps.m_ShowInfo = false;
            m_GameObject.SendMessage("Awake");

            Period(1f / 32);
            Assert.DoesNotContain("Fps: ", Label());
            // The average line keeps its own rate and frame time even when the Fps line is turned
            // off.
            Assert.Contains("FpsAvg: 32 [31.25 ms]", Label());
        }

        [Fact]
        public void MemoryModuleShowsAllocInThresholdColoursAndLogsItsLines() {
            MemoryStatsModule tmpMemory = m_GameObject.AddComponent<MemoryStatsModule>();
            tmpMemory.m_MemoryAlloc.m_LogToFile = tmpMemory.m_MemoryTotal.m_LogToFile = tmpMemory.m_MonoMemoryAlloc.m_LogToFile = true;
            tmpMemory.m_MemoryMinMax.m_LogToFile = tmpMemory.m_AverageMemory.m_LogToFile = true;
            m_Console.m_DefaultConfig.m_UseLogFile = true;
            m_GameObject.SendMessage("Awake");

            Period();
            // Captures the allocation in mb; after one period the minimum and maximum both equal
            // it.
            string tmpAlloc = Regex.Match(Label(), Regex.Escape(GREEN) + "MemAlloc : (\\d+) mb").Groups[1].Value;
            Assert.Contains("MemMin: " + tmpAlloc + "  MemMax: " + tmpAlloc, Label());
            foreach (string tmpLine in new[] { "MemTotal: \\d+ mb", "MonoAlloc: \\d+ mb", "MemAvg: \\d+" }) {
                Assert.Matches(Regex.Escape(GREEN) + tmpLine + "</b></color>", Label());
            }
            // A warning threshold of 0 and a critical threshold of uint.MaxValue put the
            // allocation between the two, so the line turns yellow; a critical threshold of 0 then
            // turns it red.
            tmpMemory.m_MemWarningTreshold = 0;
            tmpMemory.m_MemCriticalTreshold = uint.MaxValue;
            Period();
            Assert.Contains(YELLOW + "MemAlloc : ", Label());
            tmpMemory.m_MemCriticalTreshold = 0;
            Period();
            Assert.Contains(RED + "MemAlloc : ", Label());

            m_Console.TakeSnapShot("A");
            string[] tmpCsv = Csv();
            Assert.Contains("TAG;realtimeSinceStartup;StatsReset;MemAlloc (mb);AvgMem;MemTotal (mb);MonoAlloc (mb);MemMin (mb);MemMax (mb);", tmpCsv);
            // The six logged memory cells after TAG, time and StatsReset are all whole numbers.
            Assert.All(Row(tmpCsv, "A").Skip(3).Take(6), aCell => Assert.Matches("^\\d+$", aCell));
        }

        [Fact]
        public void SystemInfoModuleBuildsItsFlaggedLinesOnceAtInit() {
            SystemInfoModule tmpInfo = m_GameObject.AddComponent<SystemInfoModule>();
            tmpInfo.m_OsInfo = tmpInfo.m_UnityPlayerInfo = tmpInfo.m_IglooVersion = tmpInfo.m_CpuInfo = true;
            tmpInfo.m_GpuName = tmpInfo.m_GpuVersion = tmpInfo.m_GpuSpec = tmpInfo.m_RamInfo = tmpInfo.m_ScreenInfo = true;
            m_GameObject.SendMessage("Awake");
            // Set after Awake, when the text has already been built, so the GPU line still reads
            // N/A.
            SystemInfo.graphicsShaderLevel = 45;
            Period();

            // The shader level set after Init is not shown: the text is built once.
            Assert.Matches("^" + Regex.Escape(GREEN) + "OS: .+\nUP: UnityPlayer " + Application.platform + " stand-in\nIG: Version 1\\.0\\.0\\.0\nCPU: .+ \\[\\d+ cores\\]\n"
                + "GPU: Null Device\nGPU: NULL 1\\.0 \\[Null\\]\nGPU: SM: N/A, VRAM: N/A\nRAM: \\d+ MB\nSCR: 0x0@0Hz \\[window size: 0x0\\]</b></color>$", Label());

            tmpInfo.m_OsInfo = tmpInfo.m_UnityPlayerInfo = tmpInfo.m_IglooVersion = tmpInfo.m_CpuInfo = false;
            tmpInfo.m_GpuName = tmpInfo.m_GpuVersion = tmpInfo.m_GpuSpec = tmpInfo.m_RamInfo = tmpInfo.m_ScreenInfo = false;
            // With every flag off, Init yields empty text.
            tmpInfo.Init();
            Assert.Equal("", tmpInfo.InfoStrBuilder.ToString());
        }

        [Fact]
        public void SystemInfoBranchesForShaderVramRamAndDpi() {
            // The RAM size is a static shared by all tests, so the finally block restores it along
            // with the other figures set here.
            int tmpRam = SystemInfo.systemMemorySize;
            try {
                SystemInfo.graphicsShaderLevel = 45;
                SystemInfo.graphicsMemorySize = 512;
                SystemInfo.systemMemorySize = 0;
                Screen.dpi = 96;
                StringBuilder tmpText = new StringBuilder();
                SystemInfoModule.ComputeGpuSpecLine(tmpText);
                SystemInfoModule.ComputeRamLine(tmpText);
                SystemInfoModule.ComputeScreenInfoLine(tmpText);
                // A RAM size of 0 gives no RAM line at all, shader level 45 reads as 4.5, and a
                // nonzero DPI is added to the screen line.
                Assert.Equal("GPU: SM: 4.5, VRAM: 512 MB\nSCR: 0x0@0Hz [window size: 0x0, DPI: 96]\n", tmpText.ToString());
            }
            finally {
                SystemInfo.graphicsShaderLevel = 0;
                SystemInfo.graphicsMemorySize = 0;
                SystemInfo.systemMemorySize = tmpRam;
                Screen.dpi = 0;
            }
        }

        [Fact]
        public void CustomStringsShowFixedUpdatedSetAndHiddenText() {
            m_GameObject.SendMessage("Awake");
            int tmpCalls = 0;
            CustomStringModule tmpLevel = m_Console.AddCustomString("Level", "Example", Color.white);
            // The getter counts its own calls, which shows how often the console asks for the
            // text.
            m_Console.AddUpdatedCustomString("Calls", () => (++tmpCalls).ToString(), 0.5f, Color.white);
            Period();
            Period();

            // White renders as #FFFFFFFF.
            Assert.Contains("<color=#FFFFFFFF><b>Level : Example</b></color>", Label());
            // Once per 0.5 s period, not once per frame.
            Assert.Equal(2, tmpCalls);
            Assert.Contains("Calls : 2", Label());

            // SetInfoString replaces both the text and the colour; the label shows the change
            // after the next period.
            tmpLevel.SetInfoString("Boss", Color.red);
            Period();
            Assert.Contains(RED + "Level : Boss</b></color>", Label());

            tmpLevel.IsDisplayed = false;
            Period();
            // With IsDisplayed off, the module's line is dropped from the label.
            Assert.DoesNotContain("Level", Label());
        }

        [Fact]
        public void ModuleCallsRefuseEmptyAndRepeatedTagsAndFindAndRemoveModules() {
            FpsModule tmpFps = m_GameObject.AddComponent<FpsModule>();
            m_GameObject.SendMessage("Awake");
            CustomStringModule tmpLevel = m_Console.AddCustomString("Level", "Example", Color.white);
            CustomStringModule tmpUntagged = m_GameObject.AddComponent<CustomStringModule>();
            tmpUntagged.m_CustomStringParam.m_CustomString = "untagged";
            // After Awake, AddModule refuses a module with an empty tag (unlike at Awake, where
            // one got CustomString_0) and one whose tag is already used; AddCustomString returns
            // null for a repeated tag.
            m_Console.AddModule(tmpUntagged);
            CustomStringModule tmpRepeated = m_GameObject.AddComponent<CustomStringModule>();
            tmpRepeated.m_CustomStringParam.m_ModuleTag = "Level";
            tmpRepeated.m_CustomStringParam.m_CustomString = "repeated";
            m_Console.AddModule(tmpRepeated);
            Assert.Null(m_Console.AddCustomString("Level", "again", Color.white));
            Period();

            Assert.DoesNotContain("untagged", Label());
            Assert.DoesNotContain("repeated", Label());
            Assert.Same(tmpLevel, m_Console.GetModule("Level"));
            Assert.Same(tmpFps, m_Console.GetModuleByType<FpsModule>());
            Assert.Null(m_Console.GetModuleByType<MemoryStatsModule>());

            m_Console.RemoveModule("Level");
            Assert.Null(m_Console.GetModule("Level"));
            // Removing by tag also takes the component off the GameObject.
            Assert.DoesNotContain(tmpLevel, m_GameObject.GetComponents<CustomStringModule>());

            m_Console.RemoveAllModule();
            Period();
            Assert.Equal("", Label());
            // RemoveAllModule empties the label and destroys the module components as well.
            Assert.Null(m_GameObject.GetComponent<FpsModule>());
        }

        [Fact]
        public void CsvReportWritesHeadersRowsAndColumnsFirstSeenLater() {
            m_Console.m_DefaultConfig.m_UseLogFile = true;
            m_GameObject.SendMessage("Awake");
            m_Console.AddCustomString("Level", "Example", Color.white, true);
            m_Console.TakeSnapShot("A");
            m_Console.AddCustomString("Late", "x", Color.white, true);
            // Late first appears after row A, and B is taken with a reset.
            m_Console.TakeSnapShot("B", true);
            Csv();

            // A second run appends to the same report.
            GameObject tmpSecond = new GameObject("StatsConsole");
            tmpSecond.AddComponent<IglooStatsConsole>().m_DefaultConfig.m_UseLogFile = true;
            tmpSecond.SendMessage("Awake");
            IglooStatsConsole.Instance.TakeSnapShot("C");
            UnityEngine.Object.Destroy(tmpSecond);
            string[] tmpCsv = Csv();

            // The report opens with the OS line, which is written only once even though two runs
            // wrote to the same file.
            Assert.StartsWith("OS: ", tmpCsv[0]);
            Assert.Single(tmpCsv, aLine => aLine.StartsWith("OS: "));
            // The first run's header lists Level and Late, although Late appeared after row A; the
            // second run has no modules, so its header has no module columns.
            Assert.Equal(new[] { "TAG;realtimeSinceStartup;StatsReset;Level;Late;", "TAG;realtimeSinceStartup;StatsReset;" },
                tmpCsv.Where(aLine => aLine.StartsWith("TAG;")));
            // Row A has no cell for Late; row B has cells for both; row C has none.
            Assert.Equal(new[] { "False", "Example", "" }, Row(tmpCsv, "A").Skip(2));
            Assert.Equal(new[] { "True", "Example", "x", "" }, Row(tmpCsv, "B").Skip(2));
            Assert.Equal(new[] { "False", "" }, Row(tmpCsv, "C").Skip(2));
        }

        [Fact]
        public void SnapshotResetsTheStatsOnlyWhenAsked() {
            FpsModule tmpFps = m_GameObject.AddComponent<FpsModule>();
            tmpFps.m_MinMaxFps.m_LogToFile = true;
            m_Console.m_DefaultConfig.m_UseLogFile = true;
            m_GameObject.SendMessage("Awake");
            Period();
            m_Console.TakeSnapShot("A");
            m_Console.TakeSnapShot("B", true);
            m_Console.TakeSnapShot("C");
            string[] tmpCsv = Csv();

            // MinFps and MaxFps are columns 3 and 4; B still holds 32 and 32, so the reset asked
            // for with B takes effect only after B's row is written.
            Assert.Equal(new[] { "32", "32" }, Row(tmpCsv, "A").Skip(3).Take(2));
            Assert.Equal(new[] { "32", "32" }, Row(tmpCsv, "B").Skip(3).Take(2));
            // After the reset, C's MaxFps is 0.
            Assert.Equal("0", Row(tmpCsv, "C")[4]);
        }

        [Fact]
        public void SnapshotWithoutLogFileOnlyWarns() {
            m_GameObject.SendMessage("Awake");
            TextWriter tmpError = Console.Error;
            StringWriter tmpWarnings = new StringWriter();
            // Console.Error is process-wide, so it is swapped only around the call and restored in
            // finally.
            Console.SetError(tmpWarnings);
            try {
                m_Console.TakeSnapShot("A");
            }
            finally {
                Console.SetError(tmpError);
            }

            // Without m_UseLogFile there is no reporter: the warning goes to standard error and no
            // data folder is created.
            Assert.Contains("TakeSnapShot: CsvReporter wasn't initialized", tmpWarnings.ToString());
            Assert.False(Directory.Exists(m_DataPath));
        }

        [Fact]
        public void DestroyReleasesTheFileAndTheInstance() {
            m_Console.m_DefaultConfig.m_UseLogFile = true;
            m_GameObject.SendMessage("Awake");
            UnityEngine.Object.Destroy(m_GameObject);

            Assert.False(IglooStatsConsole.IsInstantiated);
            string tmpPath = Path.Combine(m_DataPath, "StatsConsoleLogFiles", "StatsConsoleReport.csv");
            // Opening with FileShare.None throws if the console still holds the file, which would
            // fail the test.
            using (File.Open(tmpPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }
    }
}
