/*
 * Adds one configurable home-screen button to MediaPortal that, when its window opens, launches up
 * to three external programs in the order pre, main and post, and then returns to the previous
 * window. The constructor derives a settings section name from the assembly file name and loads
 * every option from MultiShortcut.xml. If no window ID is stored, it picks an unused random one
 * and saves it. ShowPlugin edits the same fields through a property-grid dialog, checks them with
 * the Control methods and writes them back. OnPageLoad gathers optional keyboard input, may stop
 * playback and runs the programs; the Exited handler of the last started program restores a
 * minimized MediaPortal window and can restart MediaPortal or resume the stopped media.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MediaPortal.Configuration;
using MediaPortal.Dialogs;
using MediaPortal.GUI.Library;
using MediaPortal.InputDevices;
using MediaPortal.Player;
using MediaPortal.Profile;
using DialogResult = System.Windows.Forms.DialogResult;
using Settings = MediaPortal.Profile.Settings;

namespace MediaPortal.MultiShortcut
{
    /// <summary>
    /// Serves both as the home-screen window, whose ID is m_ID, and as its own setup form; the m_
    /// fields hold the whole configuration and are shared by the constructor, the setup dialog and
    /// the launch path.
    /// </summary>
    public class MultiShortcut : GUIWindow, ISetupForm, IShowPlugin
    {
        /// <summary>
        /// True when the stored handlempwindow value is 0, since the value is inverted on both read
        /// and write; when true, HideMPWidow minimizes MediaPortal while launched programs run.
        /// </summary>
        protected internal bool m_HandleMPWindow;
        /// <summary>
        /// When set, the Exited handler starts restart.vbs from the install folder;
        /// ControlRestartPlayer refuses it together with m_RestartPlayer.
        /// </summary>
        protected internal bool m_RestartMP;
        /// <summary>
        /// When set and something is playing, OnPageLoad stops playback before launching.
        /// </summary>
        protected internal bool m_StopPlayer;
        /// <summary>
        /// Resumes stopped playback after the last program exits; accepted only with m_StopPlayer
        /// on and m_RestartMP off.
        /// </summary>
        protected internal bool m_RestartPlayer;
        protected internal bool m_MenuHidden;

        /// <summary>
        /// Options for the pre stage; the main and post stages below have the same set, and
        /// RunPrograms uses them in the order pre, main, post.
        /// </summary>
        protected internal bool m_PreUseVirtualKeyboard;
        protected internal bool m_PreUsePassword;
        protected internal bool m_PreReplaceArguments;
        protected internal bool m_PreClearProperties;
        protected internal string m_Directory;
        protected internal bool m_UseVirtualKeyboard;
        protected internal bool m_UsePassword;
        protected internal bool m_ReplaceArguments;
        protected internal bool m_ClearProperties;
        /// <summary>
        /// Makes the main stage wait for the program started before it;
        /// ControlRunAfterPreviousExited requires a pre program for this.
        /// </summary>
        protected internal bool m_RunAfterPreviousExited;
        protected internal bool m_PostUseVirtualKeyboard;
        protected internal bool m_PostUsePassword;
        protected internal bool m_PostReplaceArguments;
        protected internal bool m_PostClearProperties;
        /// <summary>
        /// Makes the post stage wait for the most recently started program.
        /// </summary>
        protected internal bool m_PostRunAfterPreviousExited;

        /// <summary>
        /// Handle of the MediaPortal window found when it was minimized, kept so the Exited handler
        /// restores that same window.
        /// </summary>
        private int m_MP_WindowHWND;
        /// <summary>
        /// Playback position and file captured before stopping the player, replayed on exit when
        /// _PlayerNeedRestart is set.
        /// </summary>
        private double _CurrentPosition;
        /// <summary>
        /// Set once in the constructor; gates every LocalizeStrings lookup and whether the setup
        /// dialog opens at all.
        /// </summary>
        private bool _PluginLangFileExist;
        /// <summary>
        /// Lets only the first started program minimize the window, and lets the Exited handler
        /// restore only after a successful minimize.
        /// </summary>
        private bool _MPWindowHidden;
        /// <summary>
        /// True only when the stopped playback was neither TV nor an external player.
        /// </summary>
        private bool _PlayerNeedRestart;

        /// <summary>
        /// -1 means no ID yet; the constructor replaces it with a stored or generated value, which
        /// GetID and GetWindowId both return.
        /// </summary>
        protected internal int m_ID = -1;

        protected internal string m_Caption = String.Empty;
        protected internal string m_ButtonImg = String.Empty;
        protected internal string m_ButtonImgF = String.Empty;
        protected internal string m_Picture = String.Empty;
        protected internal string m_PreDirectory = String.Empty;
        protected internal string m_PreExeFile = String.Empty;
        protected internal string m_PreArguments = String.Empty;
        /// <summary>
        /// Keyboard input captured per stage in OnPageLoad and appended to that stage's arguments.
        /// </summary>
        protected internal string m_PreVirtualKeyboardTextInput = String.Empty;
        protected internal string m_ExeFile = String.Empty;
        protected internal string m_Arguments = String.Empty;
        protected internal string m_VirtualKeyboardTextInput = String.Empty;
        protected internal string m_PostDirectory = String.Empty;
        protected internal string m_PostExeFile = String.Empty;
        protected internal string m_PostArguments = String.Empty;
        protected internal string m_PostVirtualKeyboardTextInput = String.Empty;
        protected internal string m_Name = String.Empty;
        /// <summary>
        /// File-name part of m_ExeFile, derived in the constructor.
        /// </summary>
        protected internal string m_ProgFile = String.Empty;

        /// <summary>
        /// Second configuration writer: ShowPlugin saves every option through it as well as through
        /// Settings, while the constructor reads only through Settings.
        /// </summary>
        XmlConfig XmlConfig = new XmlConfig();

        private string _PluginLangFile = String.Empty;
        /// <summary>
        /// Application base directory, where restart.vbs is looked for.
        /// </summary>
        private string _InstalledMPFolder = String.Empty;
        private string _FilePlayed = String.Empty;


        public MultiShortcut()
        {
            // Trace for an assembly named MultiShortcut_4321.dll: the last path segment is
            // MultiShortcut_4321.dll, the part before the first dot is MultiShortcut_4321, and
            // FindID turns that into the name MultiShortcut and the ID 4321.
            m_Name = Assembly.GetExecutingAssembly().Location;

            string[] split = m_Name.Split(Path.DirectorySeparatorChar);
            m_Name = split[split.Length - 1];

            split = m_Name.Split('.');

            if (split.Length != 0)
            {
                m_Name = split[0];
                m_ID = FindID(ref m_Name);
            }

            string MPLangStringsVersion;

            // m_Name is the section for every key, and the stored pluginid replaces any ID taken
            // from the file name, falling back to -1 when the key is absent.
            using (Settings xmlreader = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MultiShortcut.xml")))
            {
                m_ID = xmlreader.GetValueAsInt(m_Name, "pluginid", -1);
                // Inverted flag: a stored 0 means true, and any other value, including the default
                // 1, means false.
                m_HandleMPWindow = xmlreader.GetValueAsInt(m_Name, "handlempwindow", 1) == 0;
                m_Caption = xmlreader.GetValueAsString(m_Name, "caption", String.Empty);
                m_ButtonImg = xmlreader.GetValueAsString(m_Name, "buttonimage", String.Empty);
                m_ButtonImgF = xmlreader.GetValueAsString(m_Name, "buttonimagefocus", String.Empty);
                m_Picture = xmlreader.GetValueAsString(m_Name, "picture", String.Empty);
                m_MenuHidden = xmlreader.GetValueAsBool(m_Name, "menuhidden", false);
                m_PreDirectory = xmlreader.GetValueAsString(m_Name, "PreDirectory", String.Empty);
                m_PreExeFile = xmlreader.GetValueAsString(m_Name, "PreExefile", String.Empty);
                m_PreArguments = xmlreader.GetValueAsString(m_Name, "PreArguments", String.Empty);
                m_PreUseVirtualKeyboard = xmlreader.GetValueAsBool(m_Name, "PreUseVirtualKeyboard", false);
                m_PreUsePassword = xmlreader.GetValueAsBool(m_Name, "PreUsePassword", false);
                m_PreReplaceArguments = xmlreader.GetValueAsBool(m_Name, "PreReplaceArguments", false);
                m_PreClearProperties = xmlreader.GetValueAsBool(m_Name, "PreClearProperties", false);
                m_Directory = xmlreader.GetValueAsString(m_Name, "directory", String.Empty);
                m_ExeFile = xmlreader.GetValueAsString(m_Name, "exefile", String.Empty);
                m_Arguments = xmlreader.GetValueAsString(m_Name, "arguments", String.Empty);
                m_UseVirtualKeyboard = xmlreader.GetValueAsBool(m_Name, "UseVirtualKeyboard", false);
                m_UsePassword = xmlreader.GetValueAsBool(m_Name, "UsePassword", false);
                m_ReplaceArguments = xmlreader.GetValueAsBool(m_Name, "ReplaceArguments", false);
                m_ClearProperties = xmlreader.GetValueAsBool(m_Name, "ClearProperties", false);
                m_RunAfterPreviousExited = xmlreader.GetValueAsBool(m_Name, "RunAfterPreviousExited", false);
                m_PostDirectory = xmlreader.GetValueAsString(m_Name, "PostDirectory", String.Empty);
                m_PostExeFile = xmlreader.GetValueAsString(m_Name, "PostExefile", String.Empty);
                m_PostArguments = xmlreader.GetValueAsString(m_Name, "PostArguments", String.Empty);
                m_PostUseVirtualKeyboard = xmlreader.GetValueAsBool(m_Name, "PostUseVirtualKeyboard", false);
                m_PostUsePassword = xmlreader.GetValueAsBool(m_Name, "PostUsePassword", false);
                m_PostReplaceArguments = xmlreader.GetValueAsBool(m_Name, "PostReplaceArguments", false);
                m_PostClearProperties = xmlreader.GetValueAsBool(m_Name, "PostClearProperties", false);
                m_PostRunAfterPreviousExited = xmlreader.GetValueAsBool(m_Name, "PostRunAfterPreviousExited", false);
                m_RestartMP = xmlreader.GetValueAsBool(m_Name, "RestartMP", false);
                m_StopPlayer= xmlreader.GetValueAsBool(m_Name, "StopPlayer", false);
                m_RestartPlayer= xmlreader.GetValueAsBool(m_Name, "RestartPlayer", false);

                // Example: C:\Apps\tool.exe gives m_ProgFile tool.exe; an empty exefile leaves
                // m_ProgFile empty.
                if (m_ExeFile.Length > 0)
                {
                    string[] split2 = m_ExeFile.Split('\\');

                    if (split2.Length != 0)
                    {
                        m_ProgFile = split2[split2.Length - 1];
                    }
                }
            }

            // No stored ID, so the window IDs of all loaded GUI, non-GUI and wakeable plugins are
            // collected for the new ID to avoid.
            if (m_ID < 0)
            {
                List<int> ids = new List<int>(25);

                foreach (object plugin in PluginManager.GUIPlugins)
                {
                    ids.Add(((ISetupForm)plugin).GetWindowId());
                }

                foreach (object plugin in PluginManager.NonGUIPlugins)
                {
                    ids.Add(((ISetupForm)plugin).GetWindowId());
                }

                foreach (object plugin in PluginManager.WakeablePlugins)
                {
                    ids.Add(((ISetupForm)plugin).GetWindowId());
                }

                // Seeded from the low 32 bits of the current tick count; Next(1000, 9000) yields
                // 1000 to 8999, and the loop draws again until the value is not in ids.
                Random ZufallId = new Random((int)(DateTime.Now.Ticks));

                int tempID = ZufallId.Next(1000, 9000);
                bool add;

                do
                {
                    add = true;

                    {
                        if (IsInList(ids, tempID))
                        {
                            add = false;
                            tempID = ZufallId.Next(1000, 9000);
                        }
                    }
                } while (add == false);
                
                m_ID = tempID;

                // The generated ID is saved so later runs read it back instead of drawing a new
                // one.
                using (Settings xmlwriter = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MultiShortcut.xml")))
                {
                    xmlwriter.SetValue(m_Name, "pluginid", m_ID);
                }
            }

            // The file version of Core.dll picks the section of MediaPortal.xml that holds the
            // language name. For 1.1.6, major 1 and minor 1 are not above 1 and build 6 is at most
            // 6, so general is used; for 1.2.0 the minor part is above 1, so gui is used.
            FileVersionInfo verinfo = FileVersionInfo.GetVersionInfo(MediaPortal.Configuration.Config.GetFolder(MediaPortal.Configuration.Config.Dir.Base) + "\\Core.dll");

            MPLangStringsVersion = string.Empty;

            if (!((verinfo.FileMajorPart > 1) || (verinfo.FileMinorPart > 1)) && (verinfo.FileBuildPart <= 6))
            {
                MPLangStringsVersion = "general";
            }
            else
            {
                MPLangStringsVersion = "gui";
            }

            _PluginLangFile = MediaPortal.Configuration.Config.GetSubFolder(MediaPortal.Configuration.Config.Dir.Language, "MultiShortcut\\strings_en.xml");
            // Localization loads only when the English strings file exists; otherwise the methods
            // fall back to fixed text or refuse to open setup.
            _PluginLangFileExist = File.Exists(_PluginLangFile);

            if (_PluginLangFileExist)
            {
                // Falls back to English when no language is stored in the chosen section.
                string langName = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MediaPortal.xml")).GetValueAsString(MPLangStringsVersion, "language", "English");

                LocalizeStrings.Load(langName);
            }

            _InstalledMPFolder = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Linear membership test for the ID generator; an empty list yields false.
        /// </summary>
        private bool IsInList(List<int> lst, int id)
        {
            foreach (int x in lst)
            {
                if (x == id)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Parses the digits after the last underscore as the ID and, on success, cuts that suffix
        /// off name through the ref parameter. With no underscore it returns -1 at once. A
        /// non-numeric or empty suffix, as in My_Tool or Tool_, makes Convert.ToInt32 throw; that
        /// is logged and -1 is returned with name unchanged.
        /// </summary>
        private int FindID(ref string name)
        {
            int start = name.LastIndexOf('_');

            if (start < 0)
                return -1;

            try
            {
                int x = Convert.ToInt32(name.Substring(start + 1));
                name = name.Substring(0, start);
                return x;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return -1;
        }

            public string Author()
        {
            return "Alex Sample, Sam Example";
        }

        public bool CanEnable()
        {
            return true;
        }

        public bool DefaultEnabled()
        {
            return true;
        }

        /// <summary>
        /// Fixed English text, replaced by localized entry 12 when the language file exists.
        /// </summary>
        public string Description()
        {
            string pluginDesc = "Adds button to homepage (dynamic id or static id !)";

            if (_PluginLangFileExist)
            {
                pluginDesc = LocalizeStrings.Get(12);
            }

            return pluginDesc;
        }

        /// <summary>
        /// Fills the home-button outputs from the stored caption and images, with placeholder text
        /// when the caption is empty. The outputs are filled either way; the return value is false
        /// only when menuhidden is set.
        /// </summary>
        public bool GetHome(out string strButtonText, out string strButtonImage,
          out string strButtonImageFocus, out string strPictureImage)
        {
            strButtonText = m_Caption.Length > 0 ? m_Caption : "-no name-";

            if (_PluginLangFileExist)
            {
                strButtonText = m_Caption.Length > 0 ? m_Caption : LocalizeStrings.Get(15);
            }

            strButtonImage = m_ButtonImg;
            strButtonImageFocus = m_ButtonImgF;
            strPictureImage = m_Picture;

            if (m_MenuHidden) return false;

            return true;
        }

        /// <summary>
        /// Same m_ID as GetID, so the home button and the window share one ID.
        /// </summary>
        public int GetWindowId()
        {
            return m_ID;
        }

        public bool HasSetup()
        {
            return true;
        }

        /// <summary>
        /// Returns the section name derived from the assembly file name.
        /// </summary>
        public string PluginName()
        {
            return String.Format(m_Name);
        }

        /// <summary>
        /// Opens the setup dialog only when the language file exists, because every dialog label
        /// and validation message comes from LocalizeStrings.
        /// </summary>
        public void ShowPlugin()
        {
            if (!_PluginLangFileExist)
            {
                MessageBox.Show("Missing file ! : " + _PluginLangFile);
                return;
            }

            Config Config = new Config();
            Config.SetPropertyGrid(new ConfigWrapper(this));
            Config.Text = LocalizeStrings.Get(11);
            Config.button1.Text = LocalizeStrings.Get(13);
            Config.button2.Text = LocalizeStrings.Get(14);
            
            Config.VarVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Config.VarVersion.Text = Config.VarVersion.Text.Substring(0, 3);

            // Cancel leaves the stored settings untouched. After OK, the checks run in the order
            // picture, directories, programs, keyboard, player restart and waits. The first
            // failing check shows its own message, and its else branch reopens the dialog by
            // calling ShowPlugin again, so setup repeats until all checks pass or the dialog is
            // cancelled.
            if (Config.ShowDialog() == DialogResult.OK)
            {
                if (ControlPictureName())
                {
                    if (ControlDirectory())
                    {
                        if (ControlExefile())
                        {
                            if (ControlVirtualKeyboard())
                            {
                                if (ControlRestartPlayer())
                                {
                                    if (ControlRunAfterPreviousExited())
                                    {
                                        // Every option is written to two stores, XmlConfig first
                                        // and then the same keys through Settings; handlempwindow
                                        // is inverted again on the way out.
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "pluginid", m_ID);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "handlempwindow", m_HandleMPWindow ? 0 : 1);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "caption", m_Caption);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "buttonimage", m_ButtonImg);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "buttonimagefocus", m_ButtonImgF);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "picture", m_Picture);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "menuhidden", m_MenuHidden);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreDirectory", m_PreDirectory);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreExefile", m_PreExeFile);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreArguments", m_PreArguments);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreUseVirtualKeyboard", m_PreUseVirtualKeyboard);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreUsePassword", m_PreUsePassword);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreReplaceArguments", m_PreReplaceArguments);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PreClearProperties", m_PreClearProperties);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "directory", m_Directory);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "exefile", m_ExeFile);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "arguments", m_Arguments);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "UseVirtualKeyboard", m_UseVirtualKeyboard);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "UsePassword", m_UsePassword);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "ReplaceArguments", m_ReplaceArguments);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "ClearProperties", m_ClearProperties);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "RunAfterPreviousExited", m_RunAfterPreviousExited);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostDirectory", m_PostDirectory);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostExefile", m_PostExeFile);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostArguments", m_PostArguments);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostUseVirtualKeyboard", m_PostUseVirtualKeyboard);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostUsePassword", m_PostUsePassword);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostReplaceArguments", m_PostReplaceArguments);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostClearProperties", m_PostClearProperties);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "PostRunAfterPreviousExited", m_PostRunAfterPreviousExited);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "RestartMP", m_RestartMP);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "StopPlayer", m_StopPlayer);
                                        XmlConfig.WriteXmlConfig("MultiShortcut", m_Name, "RestartPlayer", m_RestartPlayer);

                                        using (Settings xmlwriter = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MultiShortcut.xml")))
                                        {
                                            xmlwriter.SetValue(m_Name, "pluginid", m_ID);
                                            xmlwriter.SetValue(m_Name, "handlempwindow", m_HandleMPWindow ? 0 : 1);
                                            xmlwriter.SetValue(m_Name, "caption", m_Caption);
                                            xmlwriter.SetValue(m_Name, "buttonimage", m_ButtonImg);
                                            xmlwriter.SetValue(m_Name, "buttonimagefocus", m_ButtonImgF);
                                            xmlwriter.SetValue(m_Name, "picture", m_Picture);
                                            xmlwriter.SetValueAsBool(m_Name, "menuhidden", m_MenuHidden);
                                            xmlwriter.SetValue(m_Name, "PreDirectory", m_PreDirectory);
                                            xmlwriter.SetValue(m_Name, "PreExefile", m_PreExeFile);
                                            xmlwriter.SetValue(m_Name, "PreArguments", m_PreArguments);
                                            xmlwriter.SetValueAsBool(m_Name, "PreUseVirtualKeyboard", m_PreUseVirtualKeyboard);
                                            xmlwriter.SetValueAsBool(m_Name, "PreUsePassword", m_PreUsePassword);
                                            xmlwriter.SetValueAsBool(m_Name, "PreReplaceArguments", m_PreReplaceArguments);
                                            xmlwriter.SetValueAsBool(m_Name, "PreClearProperties", m_PreClearProperties);
                                            xmlwriter.SetValue(m_Name, "directory", m_Directory);
                                            xmlwriter.SetValue(m_Name, "exefile", m_ExeFile);
                                            xmlwriter.SetValue(m_Name, "arguments", m_Arguments);
                                            xmlwriter.SetValueAsBool(m_Name, "UseVirtualKeyboard", m_UseVirtualKeyboard);
                                            xmlwriter.SetValueAsBool(m_Name, "UsePassword", m_UsePassword);
                                            xmlwriter.SetValueAsBool(m_Name, "ReplaceArguments", m_ReplaceArguments);
                                            xmlwriter.SetValueAsBool(m_Name, "ClearProperties", m_ClearProperties);
                                            xmlwriter.SetValueAsBool(m_Name, "RunAfterPreviousExited", m_RunAfterPreviousExited);
                                            xmlwriter.SetValue(m_Name, "PostDirectory", m_PostDirectory);
                                            xmlwriter.SetValue(m_Name, "PostExefile", m_PostExeFile);
                                            xmlwriter.SetValue(m_Name, "PostArguments", m_PostArguments);
                                            xmlwriter.SetValueAsBool(m_Name, "PostUseVirtualKeyboard", m_PostUseVirtualKeyboard);
                                            xmlwriter.SetValueAsBool(m_Name, "PostUsePassword", m_PostUsePassword);
                                            xmlwriter.SetValueAsBool(m_Name, "PostReplaceArguments", m_PostReplaceArguments);
                                            xmlwriter.SetValueAsBool(m_Name, "PostClearProperties", m_PostClearProperties);
                                            xmlwriter.SetValueAsBool(m_Name, "PostRunAfterPreviousExited", m_PostRunAfterPreviousExited);
                                            xmlwriter.SetValueAsBool(m_Name, "RestartMP", m_RestartMP);
                                            xmlwriter.SetValueAsBool(m_Name, "StopPlayer", m_StopPlayer);
                                            xmlwriter.SetValueAsBool(m_Name, "RestartPlayer", m_RestartPlayer);
                                        }
                                    }
                                        
                                    else
                                    {
                                        ShowPlugin();
                                    }
                                }
                                
                                else
                                {
                                    ShowPlugin();
                                }
                            }

                            else
                            {
                                ShowPlugin();
                            }
                        }

                        else
                        {
                            ShowPlugin();
                        }
                    }

                    else
                    {
                        ShowPlugin();
                    }
                }

                else
                {
                    ShowPlugin();
                }
            }
        }

        /// <summary>
        /// An empty picture is accepted. Otherwise the name must start with hover_ and the file
        /// must exist in the Media folder of the skin named in MediaPortal.xml. .png is added when
        /// missing, so hover_tool is checked as hover_tool.png in that folder.
        /// </summary>
        public bool ControlPictureName()
        {
            if (m_Picture != String.Empty)
            {
                if ((m_Picture.Length < 6) || (m_Picture.Substring(0, 6) != "hover_"))
                {
                    MessageBox.Show(LocalizeStrings.Get(16));
                    return false;
                }

                string skinname = new Settings(MediaPortal.Configuration.Config.GetFile(MediaPortal.Configuration.Config.Dir.Config, "MediaPortal.xml")).GetValueAsString("skin", "name", String.Empty);

                string hoverpath = MediaPortal.Configuration.Config.GetFolder(MediaPortal.Configuration.Config.Dir.Skin) + "\\" + skinname + "\\Media\\" + m_Picture;

                if (!m_Picture.EndsWith(".png"))
                {
                    hoverpath += ".png";
                }

                if (!File.Exists(hoverpath))
                {
                    MessageBox.Show(LocalizeStrings.Get(17) + hoverpath);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Empty directories are allowed, since SetDirectory then keeps the current directory. Each
        /// non-empty one must exist, checked pre, main, post, and the first missing one is
        /// reported.
        /// </summary>
        public bool ControlDirectory()
        {
            if (m_PreDirectory != String.Empty)
            {
                 if (!Directory.Exists(m_PreDirectory))
                 {
                     MessageBox.Show(LocalizeStrings.Get(21) + m_PreDirectory);
                     return false;
                 }

            }
            if (m_Directory != String.Empty)
            {
                if (!Directory.Exists(m_Directory))
                {
                    MessageBox.Show(LocalizeStrings.Get(21) + m_Directory);
                    return false;
                }
            }
            if (m_PostDirectory != String.Empty)
            {
                if (!Directory.Exists(m_PostDirectory))
                {
                    MessageBox.Show(LocalizeStrings.Get(21) + m_PostDirectory);
                    return false;
                }
                
            }
            return true;
        }

        /// <summary>
        /// At least one of the three programs must be set, and each set path must name an existing
        /// file; the first failure is reported.
        /// </summary>
        public bool ControlExefile()
        {
            if (m_PreExeFile.Length == 0 && m_ExeFile.Length == 0 && m_PostExeFile.Length == 0)
            {
                MessageBox.Show(LocalizeStrings.Get(26));
                return false;
            }
            if (m_PreExeFile != String.Empty)
            {
                if (!File.Exists(m_PreExeFile))
                {
                    MessageBox.Show(LocalizeStrings.Get(25) + m_PreExeFile);
                    return false;
                }
            }
            if (m_ExeFile != String.Empty)
            {
                if (!File.Exists(m_ExeFile))
                {
                    MessageBox.Show(LocalizeStrings.Get(25) + m_ExeFile);
                    return false;
                }

            }
            if (m_PostExeFile != String.Empty)
            {
                if (!File.Exists(m_PostExeFile))
                {
                    MessageBox.Show(LocalizeStrings.Get(25) + m_PostExeFile);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rejects keyboard input for any stage without a program, because RunProgram skips such a
        /// stage and its arguments are never used.
        /// </summary>
        public bool ControlVirtualKeyboard()
        {
            if ((m_PreExeFile.Length == 0 && m_PreUseVirtualKeyboard == true) || (m_ExeFile.Length == 0 && m_UseVirtualKeyboard == true) || (m_PostExeFile.Length == 0 && m_PostUseVirtualKeyboard == true))
            {
                MessageBox.Show(LocalizeStrings.Get(27));
                return false;
            }
            return true;
        }
        /// <summary>
        /// Resuming playback needs the player to be stopped first and is refused together with a
        /// MediaPortal restart.
        /// </summary>
        public bool ControlRestartPlayer()
        {
            if (m_RestartPlayer)
            {
                if (m_RestartMP || !m_StopPlayer)
                {
                    MessageBox.Show(LocalizeStrings.Get(31));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each wait in RunPrograms calls WaitForExit on the shared Process object, and that call
        /// throws if nothing has been started on it yet, so these rules make sure a program runs
        /// before each enabled wait. The main stage wait needs a pre program; the post stage wait
        /// needs a pre program or else a main program.
        /// </summary>
        public bool ControlRunAfterPreviousExited()
        {
            if (m_RunAfterPreviousExited)
            {
                if (m_PreExeFile == string.Empty)
                {
                    MessageBox.Show(LocalizeStrings.Get(36));
                    return false;
                }
            }
            if (m_PostRunAfterPreviousExited)
            {
                if (m_PreExeFile == string.Empty)
                {
                    if (m_ExeFile == string.Empty || (m_ExeFile != string.Empty && m_RunAfterPreviousExited))
                    {
                        MessageBox.Show(LocalizeStrings.Get(36));
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The window ID comes from m_ID; values assigned by the framework are ignored.
        /// </summary>
        public override int GetID
        {
            get { return m_ID; }
            set { }
        }

        /// <summary>
        /// Returns false without loading anything.
        /// </summary>
        public override bool Init()
        {
            return false;
        }

        /// <summary>
        /// Runs when the home button opens this window. It collects keyboard input, may stop
        /// playback, launches the programs and returns to the previous window without waiting for
        /// them to finish.
        /// </summary>
        protected override void OnPageLoad()
        {
            // Input from an earlier launch is cleared, so a cancelled or empty keyboard entry adds
            // nothing.
            m_PreVirtualKeyboardTextInput = String.Empty;
            m_VirtualKeyboardTextInput = String.Empty;
            m_PostVirtualKeyboardTextInput = String.Empty;

            // Prompts in stage order pre, main, post; a stage with keyboard input turned off keeps
            // the empty string.
            m_PreVirtualKeyboardTextInput = UseVirtualKeyboard(m_PreUseVirtualKeyboard, m_PreUsePassword, m_PreVirtualKeyboardTextInput);
            m_VirtualKeyboardTextInput = UseVirtualKeyboard(m_UseVirtualKeyboard, m_UsePassword, m_VirtualKeyboardTextInput);
            m_PostVirtualKeyboardTextInput = UseVirtualKeyboard(m_PostUseVirtualKeyboard, m_PostUsePassword, m_PostVirtualKeyboardTextInput);


            _PlayerNeedRestart = false;
            // Position and file are captured before Stop. TV and external-player playback is
            // stopped but never marked for resume.
            if (m_StopPlayer && g_Player.Playing)
            {
                _CurrentPosition = g_Player.CurrentPosition;
                _FilePlayed = g_Player.CurrentFile;
                if (!g_Player.IsTV)
                {
                    _PlayerNeedRestart = !g_Player.IsExternalPlayer;
                }

                g_Player.Stop();
            }

            string WindowsMediaPlayer = "wmplayer";
            // If any stage path contains wmplayer, running Windows Media Player instances are
            // closed before the launch.
            if (m_PreExeFile.Contains(WindowsMediaPlayer) || m_ExeFile.Contains(WindowsMediaPlayer) || m_PostExeFile.Contains(WindowsMediaPlayer))
            {
                CloseProcess(WindowsMediaPlayer);
            }

            RunPrograms();

            // Returns at once; the launched programs keep running, and their end is handled by
            // newProcess_Exited.
            GUIWindowManager.ShowPreviousWindow();
        }
        /// <summary>
        /// Shows the modal virtual keyboard when enabled, masking input when the password flag is
        /// set. Confirmed non-empty text is returned; otherwise sArguments comes back unchanged,
        /// also when the keyboard window cannot be found.
        /// </summary>
        private string UseVirtualKeyboard(bool bUseVirtualKeyboard, bool bUsePassword, string sArguments)
        {
            if (bUseVirtualKeyboard)
            {
                VirtualKeyboard keyboard = (VirtualKeyboard)GUIWindowManager.GetWindow((int)Window.WINDOW_VIRTUAL_KEYBOARD);
                if (keyboard != null)
                {
                    keyboard.Reset();
                    keyboard.Text = "";
                    keyboard.Password = bUsePassword;
                    keyboard.DoModal(GetID);

                    if (keyboard.IsConfirmed && keyboard.Text.Length > 0)
                    {
                        sArguments = keyboard.Text;
                    }
                }
            }

            return sArguments;
        }

        /// <summary>
        /// Asks each matching process to close its main window, then polls by name every 100 ms for
        /// up to 21 rounds, about 2.1 seconds. The loop ends early with i at most 20 once no
        /// process remains. Only when it runs out does i reach 21, and the processes found in the
        /// last poll are then killed.
        /// </summary>
        private void CloseProcess(string sProcess)
        {
            Process[] processes = Process.GetProcessesByName(sProcess);

            foreach (Process process in processes)
            {
                process.CloseMainWindow();
            }

            int i;
            for (i = 0; processes.Length != 0 && i <= 20; i++)
            {
                processes = Process.GetProcessesByName(sProcess);
                System.Threading.Thread.Sleep(100);
            }

            if (i > 20)
            {
                foreach (Process process in processes)
                {
                    process.Kill();
                }

            }
        }



        /// <summary>
        /// One Process object is reused for all three stages, so it always refers to the most
        /// recently started program. Each enabled wait blocks the caller until that program exits.
        /// The Exited handler is subscribed after all starts, so it reacts to the last program
        /// started.
        /// </summary>
        private void RunPrograms()
        {
            Process newProcess = new Process();
            newProcess.StartInfo.UseShellExecute = true;
            // Set before the first start so the Exited event can fire for the tracked process.
            newProcess.EnableRaisingEvents = true;

            string Arguments = FillParametersRun(m_PreArguments, m_PreVirtualKeyboardTextInput, m_PreReplaceArguments, m_PreClearProperties);
            RunProgram(m_PreDirectory, m_PreExeFile, Arguments, newProcess);

            if (m_RunAfterPreviousExited)
            {
                newProcess.WaitForExit();
            }

            Arguments = FillParametersRun(m_Arguments, m_VirtualKeyboardTextInput, m_ReplaceArguments, m_ClearProperties);
            RunProgram(m_Directory, m_ExeFile, Arguments, newProcess);

            if (m_PostRunAfterPreviousExited)
            {
                newProcess.WaitForExit();
            }

            Arguments = FillParametersRun(m_PostArguments, m_PostVirtualKeyboardTextInput, m_PostReplaceArguments, m_PostClearProperties);
            RunProgram(m_PostDirectory, m_PostExeFile, Arguments, newProcess);

            newProcess.Exited += newProcess_Exited;

        }

        /// <summary>
        /// When bReplaceArguments is set, the arguments are split on single spaces and every token
        /// starting with # is replaced by the GUI property of that exact name, # included. Tokens
        /// whose lookup yields null are dropped, and the rest are joined with one space. Example:
        /// -f #myprop with #myprop set to a.mp3 becomes -f a.mp3.
        /// </summary>
        private string FillParametersRun(string sArguments, string sVirtualKeyboardTextInput, bool bReplaceArguments, bool bClearProperties)
        {
            string Arguments = sArguments;

            if (bReplaceArguments)
            {
                List<string> lstProperties = new List<string>();
                // Splitting on a single space keeps empty tokens, so runs of spaces come through
                // the rejoin unchanged.
                string[] arrSplit = Arguments.Split(' ');
                int i = 0;

                foreach (string sargument in arrSplit)
                {
                    if (sargument.StartsWith("#"))
                    {
                        arrSplit[i] = GUIPropertyManager.GetProperty(sargument);
                        lstProperties.Add(sargument);
                    }
                    i++;
                }

                StringBuilder sb = new StringBuilder();
                foreach (string item in arrSplit)
                {
                    if (item != null)
                    {
                        sb.Append(item);
                        sb.Append(' ');
                    }
                }
                // Drops the space added after the last token.
                if (sb.Length > 0)
                {
                    sb.Remove(sb.Length - 1, 1);
                }
                Arguments = sb.ToString();

                // Each property that was substituted is then set to a single space rather than
                // removed.
                if (bClearProperties)
                {
                    foreach (string sProperty in lstProperties)
                    {
                        GUIPropertyManager.SetProperty(sProperty, " ");
                    }
                }
            }

            // Keyboard text is appended last and as is, whether or not replacement ran; with empty
            // arguments and input abc, the result is abc.
            Arguments += sVirtualKeyboardTextInput;

            return Arguments;
        }

        /// <summary>
        /// A stage without a program is skipped entirely, so its directory and arguments have no
        /// effect; otherwise the shared Process gets the new file name and arguments and is started
        /// again.
        /// </summary>
        private void RunProgram(string sDirectory, string sExeFile, string sArguments, Process newProcess)
        {
            if (sExeFile != String.Empty)
            {
                SetDirectory(sDirectory);

                newProcess.StartInfo.FileName = sExeFile;
                newProcess.StartInfo.Arguments = sArguments;

                StartProcess(newProcess);
            }
        }

        /// <summary>
        /// Changes the current directory of the whole MediaPortal process before the start; an
        /// empty value keeps whatever directory an earlier stage or call left.
        /// </summary>
        private void SetDirectory(string sDirectory)
        {
            if (sDirectory.Length > 0)
            {
                Directory.SetCurrentDirectory(sDirectory);
            }
        }

        /// <summary>
        /// Minimizes MediaPortal only when Start reports a newly started process; any exception
        /// from Start reaches the caller.
        /// </summary>
        private void StartProcess(Process newProcess)
        {
            try
            {
                if (newProcess.Start())
                {
                    HideMPWidow();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void HideMPWidow()
        {
            // Only the first successful start hides the window. Input devices are stopped before
            // the window is looked up by its exact title, and a second title is tried if the first
            // is not found. If neither is found, input devices are started again.
            if (m_HandleMPWindow && !_MPWindowHidden)
            {
                InputDevices.InputDevices.Stop();
                m_MP_WindowHWND = FindWindow("MediaPortal - ");
                if (m_MP_WindowHWND > 0)
                {
                    Win32Wrapper.ShowWindow(m_MP_WindowHWND, (int)WindowStyle.WS_MINIMISE);
                    _MPWindowHidden = true;
                }
                else
                {
                    m_MP_WindowHWND = FindWindow("UNOFFICIAL Version Spéciale fr MediaPortal - ");
                    if (m_MP_WindowHWND > 0)
                    {
                        Win32Wrapper.ShowWindow(m_MP_WindowHWND, (int)WindowStyle.WS_MINIMISE);
                        _MPWindowHidden = true;
                    }
                    else
                    {
                        InputDevices.InputDevices.Init();
                    }
                }
            }
        }

        /// <summary>
        /// Looks up a top-level window by exact title with any class; 0 means not found, and
        /// HideMPWidow therefore tests for a positive handle.
        /// </summary>
        private int FindWindow(string sWind)
        {
            return Win32Wrapper.FindWindow(null, sWind);
        }

        /// <summary>
        /// Raised when the last started program exits. With no SynchronizingObject set, Process
        /// raises Exited on a thread-pool thread, not on the GUI thread.
        /// </summary>
        private void newProcess_Exited(object sender, EventArgs e)
        {
            // Runs before the window is restored, so if MediaPortal was minimized, _MPWindowHidden
            // is still set and starting restart.vbs does not minimize again; the current directory
            // also becomes the install folder.
            if (m_RestartMP)
            {
                string command = _InstalledMPFolder + "restart.vbs";
                Process newProcess = new Process();
                newProcess.StartInfo.UseShellExecute = true;
                newProcess.EnableRaisingEvents = false;
                RunProgram(_InstalledMPFolder, command, "", newProcess);
            }

            // Input devices stopped in HideMPWidow are started again before the saved window is
            // restored, and the flag is cleared so the next launch can minimize again.
            if (_MPWindowHidden)
            {
                InputDevices.InputDevices.Init();
                Win32Wrapper.ShowWindow(m_MP_WindowHWND, (int)WindowStyle.WS_RESTORE);
                _MPWindowHidden = false;
            }

            // Replays the file stopped in OnPageLoad and seeks to the saved position, only for
            // playback that was neither TV nor an external player.
            if (m_RestartPlayer)
            {
                if (_PlayerNeedRestart)
                {
                    g_Player.Play(_FilePlayed);
                    g_Player.SeekAbsolute(_CurrentPosition);
                }
            }

        }

        public bool ShowDefaultHome()
        {
            return true;
        }
    }
}
