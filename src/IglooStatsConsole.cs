/*
 * Shows an on-screen overlay that joins the text of registered stats modules each frame, and
 * optionally hands the module set to a CSV reporter for snapshots. Awake picks the platform
 * config, then either builds the canvas, label and background and registers every module component
 * on the GameObject, or destroys the object when it is not a debug build and release display is
 * off. Update asks each per-frame module to refresh, appends every module's InfoStrBuilder, writes
 * the label and resizes the background to match. Modules live in a dictionary keyed by their tag,
 * which the add, get and remove methods all go through.
 */
using System.Collections.Generic;
using System.Text;
using AllalorEngine;
using AllalorEngine.Logging;
using AllalorEngine.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

namespace DorreZo
{
    /// <summary>
    /// Pairs a RuntimePlatform with a Config; GetConfig uses the first entry whose platform matches
    /// Application.platform.
    /// </summary>
    [System.Serializable]
    public class IglooStatsConsoleConfig
    {
        public enum EConsolePosition
        {
            TopLeft,
            TopRight,
            BottomRight,
            BottomLeft
        }

        [System.Serializable]
        public class Config
        {
            /// <summary>
            /// Lets the console run in non-debug builds; otherwise Awake destroys the GameObject.
            /// </summary>
            public bool m_ShowInRelease;

            [Header("LogFile settings")]
            public bool m_UseLogFile;
            public Font m_Font;

            [Header("Show settings")]
            public bool m_AutoShow = true;

            [Tooltip("A file path for the log file (format = /my/sub/folder)")]
            public string m_LogFilePath = "/StatsConsoleLogFiles";


            [Header("Log UI settings")]
            public int m_ConsoleCameraDepth = 32700;
            public EConsolePosition m_ConsolePosition = EConsolePosition.BottomLeft;
            /// <summary>
            /// Distances from the chosen corner; PositionConsoleElement flips their sign for right
            /// and top corners so they always point inward.
            /// </summary>
            public int m_XPositionOffset = 10;
            public int m_YPositionOffset = 10;
            /// <summary>
            /// Padding added on each side of the label when sizing and placing the background.
            /// </summary>
            public int m_BackgroundBorderOffset = 10;
            public int m_FontSize = 12;
            public Color m_BackgroundColor = Color.grey;
        }
        public RuntimePlatform m_RuntimePlatform;
        public Config m_Config;
    }

    /// <summary>
    /// IGLOO STATS CONSOLE
    /// -------------------------------
    /// This component allow the user to display in "fullscreen" mode the current framerate.
    /// You can add the FpsModule and CustomStringModule on the gameObject.
    /// At initialization, the stats console add all the available modules.
    /// </summary>
    public class IglooStatsConsole : MonoBehaviour
    {
        /// <summary>
        /// Specific settings for each platform.
        /// In the Config you can change the log and UI settings.
        /// </summary>
        public List<IglooStatsConsoleConfig> m_PlatformConfigList;
        /// <summary>
        /// Used when no platform entry matches.
        /// </summary>
        public IglooStatsConsoleConfig.Config m_DefaultConfig;
        private const string DEFAULT_CUSTOM_STRING_TAG = "CustomString_";

        /// <summary>
        /// Static and shared by all instances, which lets the static Instance getter log.
        /// </summary>
        private static AllalorEngine.Logging.TaggedLogger m_Logger = AllalorEngine.Logging.TaggedLogger.Get(typeof(IglooStatsConsole).ToString());

        private RectTransform m_MainParent;
        private IglooStatsConsoleConfig.Config m_CurrentConfig;
        /// <summary>
        /// Keyed by module tag; Dictionary.Add throws on a duplicate key, which is why the Add
        /// methods check ContainsKey first.
        /// </summary>
        private readonly Dictionary<string, AbstractIglooStatsModule> m_ModulesList = new Dictionary<string, AbstractIglooStatsModule>();

        private Text m_MainLabel;
        /// <summary>
        /// Reused buffer for the combined label text; it stays null until InitStatsConsole runs,
        /// and Update checks that so an uninitialised console does nothing.
        /// </summary>
        private StringBuilder m_ComputedString;
        private RectTransform m_MainLabelTransform;
        private RectTransform m_BackgroundTransform;
        /// <summary>
        /// Set in InitStatsConsole and cleared in OnDestroy only if it still refers to that
        /// instance.
        /// </summary>
        private static IglooStatsConsole m_Instance;
        private IIglooStatsConsoleReporter m_CsvReporter;
        private bool m_IsActive = true;

        public static bool IsInstantiated
        {
            get { return m_Instance != null; }
        }

        public static IglooStatsConsole Instance
        {
            get
            {
                // Logs an error but still returns null, so callers must check the result or test
                // IsInstantiated first.
                if (m_Instance == null)
                {
                    m_Logger.LogError(string.Format("The MonoSingleton '{0}' was not found in the scene.", typeof(IglooStatsConsole).Name));
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// Set the visibility of the console
        /// </summary>
        public bool Visible
        {
            get
            {
                return m_IsActive;
            }
            set
            {
                m_IsActive = value;

                // The UI may not exist yet; the flag is still stored, and Update reads it.
                if (m_MainParent != null)
                {
                    m_MainParent.gameObject.SetActive(m_IsActive);
                }
            }
        }

        protected virtual void Awake()
        {
            // Keeps the console across scene loads.
            DontDestroyOnLoad(gameObject);
            m_CurrentConfig = GetConfig();

            // Runs for debug builds or when the config allows release display; the reporter is
            // only created after the console and its modules exist.
            if (AllalorEngine.Logging.Debug.isDebugBuild || m_CurrentConfig.m_ShowInRelease)
            {
                InitStatsConsole();

                if (m_CurrentConfig.m_UseLogFile)
                {
                    InitReporter();
                }
            }
            else
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }

        protected virtual void InitStatsConsole()
        {
            m_Instance = this;
            // Starts with room for 1000 characters and grows beyond that when needed.
            m_ComputedString = new StringBuilder(1000);
            CreateStatsConsoleBaseUi();
            InitModulesFromComponents();
            // Assigned last because the setter activates m_MainParent, which
            // CreateStatsConsoleBaseUi creates.
            Visible = m_CurrentConfig.m_AutoShow;
        }

        protected virtual void InitReporter()
        {
            m_CsvReporter = new IglooStatsConsoleCsvReport();
            // GetModuleList is passed as a delegate, giving the reporter the live dictionary
            // instead of a copy of its contents at this moment.
            m_CsvReporter.Init(m_CurrentConfig.m_LogFilePath, GetModuleList);
        }

        protected IglooStatsConsoleConfig.Config GetConfig()
        {
            // Linear search in list order, so the first matching platform entry wins over later
            // ones.
            for (var i = 0; i < m_PlatformConfigList.Count; i++)
            {
                if (Application.platform == m_PlatformConfigList[i].m_RuntimePlatform)
                {
                    return m_PlatformConfigList[i].m_Config;
                }
            }
            return m_DefaultConfig;
        }

        protected virtual void InitModulesFromComponents()
        {
            int nbCustomString = 0;
            // Every AbstractIglooStatsModule component on this GameObject is initialised and
            // registered; Init runs before the tag is read, and untagged modules get keys
            // CustomString_0, CustomString_1 and so on in component order.
            AbstractIglooStatsModule[] components = GetComponents<AbstractIglooStatsModule>();
            foreach (AbstractIglooStatsModule component in components)
            {
                component.Init();
                if (string.IsNullOrEmpty(component.ModuleTag))
                {
                    m_ModulesList.Add(DEFAULT_CUSTOM_STRING_TAG + nbCustomString, component);
                    m_Logger.LogWarning("A customString has no tag set. Will use \"CustomString_" + nbCustomString + "\".", component);
                    nbCustomString++;
                }
                else
                {
                    m_ModulesList.Add(component.ModuleTag, component);
                }
            }
        }

        protected virtual void CreateStatsConsoleBaseUi()
        {
            GameObject mainCanvas = UGuiFactory.CreateBaseCanvas("StatsConsoleScreen", m_CurrentConfig.m_ConsoleCameraDepth);
            mainCanvas.transform.SetParent(transform);

            // The parent panel is the canvas's first child, as created by
            // UGuiFactory.CreateBaseCanvas.
            m_MainParent = mainCanvas.transform.GetChild(0).GetComponent<RectTransform>();

            // A 1x1 white texture gives a sprite that the Image tints to m_BackgroundColor.
            Texture2D singleTex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            singleTex.SetPixels(0, 0, 1, 1, new Color[] { Color.white });
            singleTex.Apply();
            Sprite sprite = Sprite.Create(singleTex, new Rect(0, 0, 1, 1), Vector2.zero);

            Image background = UGuiFactory.CreateImage2D("Background", m_MainParent, sprite);
            // Raycast targeting is off on background and label so the overlay does not take
            // pointer input.
            background.raycastTarget = false;
            background.color = m_CurrentConfig.m_BackgroundColor;
            m_BackgroundTransform = background.rectTransform;

            SetupMainLabel();
            PositionConsoleElement();
        }

        protected virtual void SetupMainLabel()
        {
            m_MainLabel = UGuiFactory.CreateLabel("MainLabel", "", m_CurrentConfig.m_FontSize, m_MainParent);
            m_MainLabel.supportRichText = true;
            m_MainLabel.resizeTextForBestFit = false;
            m_MainLabelTransform = m_MainLabel.GetComponent<RectTransform>();
            m_MainLabel.raycastTarget = false;

            // The size fitter makes the label's sizeDelta follow its text, which
            // UpdateBackgroundSize reads each frame.
            ContentSizeFitter fitter = m_MainLabel.gameObject.AddComponent<ContentSizeFitter>();
            fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            if (m_CurrentConfig.m_Font != null)
            {
                m_MainLabel.font = m_CurrentConfig.m_Font;
            }
        }

        protected virtual void PositionConsoleElement()
        {
            var xPosition = m_CurrentConfig.m_XPositionOffset;
            var yPosition = m_CurrentConfig.m_YPositionOffset;
            // Each case puts pivot and anchors on the same corner, so anchoredPosition is the
            // offset from that corner; BottomRight with offsets 10 and 10 gives (-10, 10), moving
            // the label left and up into the screen.
            switch (m_CurrentConfig.m_ConsolePosition)
            {
                case IglooStatsConsoleConfig.EConsolePosition.TopLeft:
                    {
                        m_MainLabel.alignment = TextAnchor.UpperLeft;
                        m_MainLabelTransform.pivot = Vector2.up;
                        UGuiFactory.SnapToAnchorBounds(m_MainLabelTransform, Vector2.up, Vector2.up);
                        m_MainLabelTransform.anchoredPosition = new Vector2(xPosition, -yPosition);
                    }
                    break;
                case IglooStatsConsoleConfig.EConsolePosition.TopRight:
                    {
                        m_MainLabel.alignment = TextAnchor.UpperRight;
                        m_MainLabelTransform.pivot = Vector2.one;
                        UGuiFactory.SnapToAnchorBounds(m_MainLabelTransform, Vector2.one, Vector2.one);
                        m_MainLabelTransform.anchoredPosition = new Vector2(-xPosition, -yPosition);
                    }
                    break;
                case IglooStatsConsoleConfig.EConsolePosition.BottomLeft:
                    {
                        m_MainLabel.alignment = TextAnchor.LowerLeft;
                        m_MainLabelTransform.pivot = Vector2.zero;
                        UGuiFactory.SnapToAnchorBounds(m_MainLabelTransform, Vector2.zero, Vector2.zero);
                        m_MainLabelTransform.anchoredPosition = new Vector2(xPosition, yPosition);
                    }
                    break;
                case IglooStatsConsoleConfig.EConsolePosition.BottomRight:
                    {
                        m_MainLabel.alignment = TextAnchor.LowerRight;
                        m_MainLabelTransform.pivot = Vector2.right;
                        UGuiFactory.SnapToAnchorBounds(m_MainLabelTransform, Vector2.right, Vector2.right);
                        m_MainLabelTransform.anchoredPosition = new Vector2(-xPosition, yPosition);
                    }
                    break;
                // Reached only for a value outside the four declared positions.
                default:
                    {
                        m_MainLabel.alignment = TextAnchor.UpperRight;
                        m_MainLabelTransform.pivot = Vector2.up;
                        UGuiFactory.SnapToAnchorBounds(m_MainLabelTransform, Vector2.one, Vector2.one);
                        m_MainLabelTransform.anchoredPosition = new Vector2(-xPosition, -yPosition);
                    }
                    break;
            }
        }

        protected virtual void Update()
        {
            // Nothing runs while hidden or before initialisation, so per-frame modules also stop
            // counting while the console is hidden.
            if (m_IsActive && m_ComputedString != null)
            {
                m_ComputedString.Length = 0;
                UpdateModules();

                // Removes the final character, which is the end of the last module's newline when
                // modules finish their text with AppendLine.
                if (m_ComputedString.Length > 0)
                {
                    m_ComputedString.Remove(m_ComputedString.Length - 1, 1);
                }

                m_MainLabel.text = m_ComputedString.ToString();
                UpdateBackgroundSize();
            }
        }

        protected void UpdateModules()
        {
            // Text is appended in the dictionary's enumeration order; modules without
            // UpdatedEveryFrames still contribute whatever text they last built.
            foreach (var abstractIglooStatsModule in m_ModulesList)
            {
                if (abstractIglooStatsModule.Value.UpdatedEveryFrames)
                {
                    abstractIglooStatsModule.Value.UpdateInfoString();
                }

                m_ComputedString.Append(abstractIglooStatsModule.Value.InfoStrBuilder);
            }
        }

        protected virtual void UpdateBackgroundSize()
        {
            // The background copies the label's pivot and anchors so both are measured from the
            // same corner.
            m_BackgroundTransform.pivot = m_MainLabelTransform.pivot;
            m_BackgroundTransform.anchorMax = m_MainLabelTransform.anchorMax;
            m_BackgroundTransform.anchorMin = m_MainLabelTransform.anchorMin;
            Vector2 sizeAsked = m_MainLabelTransform.sizeDelta;

            // Grows the background by the border on each side; a 200x50 label with a border of 10
            // gives 220x70.
            sizeAsked.x += m_CurrentConfig.m_BackgroundBorderOffset * 2;
            sizeAsked.y += m_CurrentConfig.m_BackgroundBorderOffset * 2;
            m_BackgroundTransform.sizeDelta = sizeAsked;

            Vector2 backgroundPosition = m_MainLabelTransform.anchoredPosition;
            // The background moves toward its corner by the border, against the sign of the
            // label's offset; a label at (10, 10) puts the background at (0, 0), and so does a
            // label at (-10, -10), while a zero coordinate gets no shift.
            int signOfXOffset = (backgroundPosition.x == 0) ? 0 : (backgroundPosition.x >= 0) ? -1 : 1;
            int signOfYOffset = (backgroundPosition.y == 0) ? 0 : (backgroundPosition.y >= 0) ? -1 : 1;

            backgroundPosition.x += m_CurrentConfig.m_BackgroundBorderOffset * signOfXOffset;
            backgroundPosition.y += m_CurrentConfig.m_BackgroundBorderOffset * signOfYOffset;
            m_BackgroundTransform.anchoredPosition = backgroundPosition;
        }

        /// <summary>
        /// <para>Add a custom module in the list</para>
        /// </summary>
        /// <param name="aModule">the module that you want to add to the logger</param>
        public void AddModule(AbstractIglooStatsModule aModule)
        {
            // Init runs before the tag is read; a module refused for a missing or duplicate tag is
            // left unregistered after a warning.
            aModule.Init();
            if (string.IsNullOrEmpty(aModule.ModuleTag))
            {
                m_Logger.LogWarning("Your custom module needs to have a moduleTag (aModule.ModuleTag can't be null or empty)");
                return;
            }
            if (m_ModulesList.ContainsKey(aModule.ModuleTag))
            {
                m_Logger.LogWarning("There is already a module with this id");
                return;
            }

            m_ModulesList.Add(aModule.ModuleTag, aModule);
        }

        /// <summary>
        /// <para>Add a custom String in the statsConsole.</para>
        /// Don't forget to set the moduleId
        /// </summary>
        /// <param name="aModuleTag">The unique module tag</param>
        /// <param name="aCustomString">The default custom string</param>
        /// <param name="aFontColor">The desired font color</param>
        /// <param name="aIsLogged">true if the custom string needs to be logged to file</param>
        /// <returns>The custom string module</returns>
        public CustomStringModule AddCustomString(string aModuleTag, string aCustomString, Color aFontColor, bool aIsLogged = false)
        {

            // A duplicate tag returns null before any component is added.
            if (m_ModulesList.ContainsKey(aModuleTag))
            {
                m_Logger.LogWarning("There is already a module with this id");
                return null;
            }

            // The module becomes a component on this GameObject, so the Destroy in RemoveModule
            // removes it again.
            CustomStringModule newCustomString = gameObject.AddComponent<CustomStringModule>();

            var param = new CustomStringModule.CustomStringParam
            {
                m_ModuleTag = aModuleTag,
                m_CustomString = aCustomString,
                m_FontColor = aFontColor
            };
            // m_LogViewSettings is created by the field initialiser, so it can be set directly
            // here.
            param.m_LogViewSettings.m_LogToFile = aIsLogged;

            newCustomString.Init(param);
            m_ModulesList.Add(aModuleTag, newCustomString);

            return newCustomString;
        }

        /// <summary>
        /// <para>Add an automatically updated custom string. The updated function is call each time the statsConsole need to update</para>
        /// </summary>
        /// <param name="aModuleTag">The unique module tag</param>
        /// <param name="aUpdateFunction">The function that updates the string</param>
        /// <param name="aRefreshTime">How much time between each function call (in seconds)</param>
        /// <param name="aFontColor">The desired color</param>
        /// <param name="aIsLogged">True if the custom string needs to be logged to file</param>
        /// <returns>the custom string module</returns>
        public CustomStringModule AddUpdatedCustomString(string aModuleTag, System.Func<string> aUpdateFunction, float aRefreshTime, Color aFontColor, bool aIsLogged = false)
        {
            if (m_ModulesList.ContainsKey(aModuleTag))
            {
                m_Logger.LogWarning("There is already a module with this id");
                return null;
            }

            CustomStringModule newCustomString = gameObject.AddComponent<CustomStringModule>();

            var param = new CustomStringModule.CustomStringParam
            {
                m_ModuleTag = aModuleTag,
                m_FontColor = aFontColor,
                m_RefreshTime = aRefreshTime,
                m_UpdateInfoFunc = aUpdateFunction
            };
            param.m_LogViewSettings.m_LogToFile = aIsLogged;
            
            // With m_UpdateInfoFunc set, Init marks the module as UpdatedEveryFrames, so Update
            // calls it each frame and it rebuilds its text once m_RefreshTime seconds have passed.
            newCustomString.Init(param);
            m_ModulesList.Add(aModuleTag, newCustomString);
            return newCustomString;
        }

        [System.Obsolete("use GetModule instead")]
        public AbstractIglooStatsModule GetCustomModule(string aModuleId)
        {
            return GetModule(aModuleId);
        }

        /// <summary>
        /// Get a Custom module from the list by it's id
        /// </summary>
        /// <param name="aModuleTag">The moduleTag that you chose when you added the custom module</param>
        /// <returns></returns>
        public AbstractIglooStatsModule GetModule(string aModuleTag)
        {
            // Returns null when no module has this tag; a null tag makes ContainsKey throw.
            if (m_ModulesList.ContainsKey(aModuleTag))
            {
                return m_ModulesList[aModuleTag];
            }
            return null;
        }

        [System.Obsolete("use RemoveModule instead")]
        public void RemoveCustomModule(string aModuleId)
        {
            RemoveModule(aModuleId);
        }


        /// <summary>
        /// Remove a custom module from the list by it's unique id
        /// </summary>
        /// <param name="aModuleTag">The moduleId that you chose when you added the custom module</param>
        public void RemoveModule(string aModuleTag)
        {
            if (m_ModulesList.ContainsKey(aModuleTag))
            {
                // Destroy takes effect at the end of the frame, but removing the entry right away
                // stops Update from reading the module.
                UnityEngine.Object.Destroy(m_ModulesList[aModuleTag]);
                m_ModulesList.Remove(aModuleTag);
            }
        }

        [System.Obsolete("use RemoveAllModule instead")]
        public void RemoveAllCustomModule()
        {
            RemoveAllModule();
        }

        /// <summary>
        /// Remove all the custom added to the list
        /// </summary>
        public void RemoveAllModule()
        {
            // Destroys every module component, including those registered from components in
            // Awake, then empties the dictionary; nothing re-registers them afterwards.
            foreach (var module in m_ModulesList)
            {
                UnityEngine.Object.Destroy(module.Value);
            }
            m_ModulesList.Clear();
        }

        /// <summary>
        /// Matches the exact runtime type only, so a subclass of T is not returned; the first match
        /// in enumeration order wins, otherwise null.
        /// </summary>
        public T GetModuleByType<T>() where T : AbstractIglooStatsModule
        {
            foreach (var module in m_ModulesList)
            {
                if (module.Value.GetType() == typeof(T))
                {
                    return (T)module.Value;
                }
            }

            return null;
        }

        private Dictionary<string, AbstractIglooStatsModule> GetModuleList()
        {
            return m_ModulesList;
        }

        /// <summary>
        /// Save the stats in the log file.
        /// </summary>
        /// <param name="aHeader">string used to differentiate the snapshot (eg/ level name, profiling phase)</param>
        /// <param name="aResetStats">If true, reset stats between the last call and this one</param>
        public virtual void TakeSnapShot(string aHeader, bool aResetStats = false)
        {
            // The reporter exists only when m_UseLogFile was set during Awake; without it the call
            // only logs a warning.
            if (m_CsvReporter != null)
            {
                m_CsvReporter.TakeSnapshot(aHeader, aResetStats);
            }
            else
            {
                m_Logger.LogWarning("TakeSnapShot: CsvReporter wasn't initialized");
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_CsvReporter != null)
            {
                // Disposes the reporter; the instance is cleared only when it is this one, so
                // destroying an older console does not clear a newer one's instance.
                m_CsvReporter.Dispose();
                m_CsvReporter = null;
            }
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }

    }
}
