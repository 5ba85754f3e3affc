/*
 * Gives the setup dialog's property grid the plug-in's settings as one flat list of read-write
 * properties. The class holds no state besides the plug-in reference. Because each setter writes
 * through at once, there is no apply step and nothing to copy back when the dialog closes. The
 * settings cover a pre, a main and a post program, each with a folder, an executable, arguments
 * and switches, plus three switches of their own.
 */
namespace MediaPortal.MultiShortcut
{
    /// <summary>
    /// The settings that the setup dialog's property grid shows. Each property reads and writes the
    /// plug-in's own field, so what is edited is what the checks test and ShowPlugin writes.
    /// </summary>
    public class ConfigWrapper
    {
        /// <summary>
        /// Set once. A null plug-in only shows up as a NullReferenceException when the grid first
        /// reads a property.
        /// </summary>
        private readonly MultiShortcut plugin;

        public ConfigWrapper(MultiShortcut plugin)
        {
            this.plugin = plugin;
        }

        /// <summary>
        /// With no Category or Description attributes, the grid lists all of these under Misc in
        /// name order. The Pre and Post properties therefore group by prefix, while the main
        /// program's properties are scattered among the rest.
        /// </summary>
        public bool HandleMPWindow { get { return plugin.m_HandleMPWindow; } set { plugin.m_HandleMPWindow = value; } }
        public string Caption { get { return plugin.m_Caption; } set { plugin.m_Caption = value; } }
        /// <summary>
        /// Property and field names differ (ButtonImageFocus is m_ButtonImgF), so follow the
        /// mapping here rather than matching by name.
        /// </summary>
        public string ButtonImage { get { return plugin.m_ButtonImg; } set { plugin.m_ButtonImg = value; } }
        public string ButtonImageFocus { get { return plugin.m_ButtonImgF; } set { plugin.m_ButtonImgF = value; } }
        public string Picture { get { return plugin.m_Picture; } set { plugin.m_Picture = value; } }
        public bool MenuHidden { get { return plugin.m_MenuHidden; } set { plugin.m_MenuHidden = value; } }
        public string PreDirectory { get { return plugin.m_PreDirectory; } set { plugin.m_PreDirectory = value; } }
        public string PreExeFile { get { return plugin.m_PreExeFile; } set { plugin.m_PreExeFile = value; } }
        public string PreArguments { get { return plugin.m_PreArguments; } set { plugin.m_PreArguments = value; } }
        public bool PreUseVirtualKeyboard { get { return plugin.m_PreUseVirtualKeyboard; } set { plugin.m_PreUseVirtualKeyboard = value; } }
        public bool PreUsePassword { get { return plugin.m_PreUsePassword; } set { plugin.m_PreUsePassword = value; } }
        public bool PreReplaceArguments { get { return plugin.m_PreReplaceArguments; } set { plugin.m_PreReplaceArguments = value; } }
        public bool PreClearProperties { get { return plugin.m_PreClearProperties; } set { plugin.m_PreClearProperties = value; } }
        /// <summary>
        /// The main program's properties carry no prefix, while the pre and post ones start with
        /// Pre and Post.
        /// </summary>
        public string Directory { get { return plugin.m_Directory; } set { plugin.m_Directory = value; } }
        public string ExeFile { get { return plugin.m_ExeFile; } set { plugin.m_ExeFile = value; } }
        public string Arguments { get { return plugin.m_Arguments; } set { plugin.m_Arguments = value; } }
        public bool UseVirtualKeyboard { get { return plugin.m_UseVirtualKeyboard; } set { plugin.m_UseVirtualKeyboard = value; } }
        public bool UsePassword { get { return plugin.m_UsePassword; } set { plugin.m_UsePassword = value; } }
        public bool ReplaceArguments { get { return plugin.m_ReplaceArguments; } set { plugin.m_ReplaceArguments = value; } }
        public bool ClearProperties { get { return plugin.m_ClearProperties; } set { plugin.m_ClearProperties = value; } }
        /// <summary>
        /// RunAfterPreviousExited exists for the main and post programs only, not for the pre one.
        /// </summary>
        public bool RunAfterPreviousExited { get { return plugin.m_RunAfterPreviousExited; } set { plugin.m_RunAfterPreviousExited = value; } }
        public string PostDirectory { get { return plugin.m_PostDirectory; } set { plugin.m_PostDirectory = value; } }
        public string PostExeFile { get { return plugin.m_PostExeFile; } set { plugin.m_PostExeFile = value; } }
        public string PostArguments { get { return plugin.m_PostArguments; } set { plugin.m_PostArguments = value; } }
        public bool PostUseVirtualKeyboard { get { return plugin.m_PostUseVirtualKeyboard; } set { plugin.m_PostUseVirtualKeyboard = value; } }
        public bool PostUsePassword { get { return plugin.m_PostUsePassword; } set { plugin.m_PostUsePassword = value; } }
        public bool PostReplaceArguments { get { return plugin.m_PostReplaceArguments; } set { plugin.m_PostReplaceArguments = value; } }
        public bool PostClearProperties { get { return plugin.m_PostClearProperties; } set { plugin.m_PostClearProperties = value; } }
        public bool PostRunAfterPreviousExited { get { return plugin.m_PostRunAfterPreviousExited; } set { plugin.m_PostRunAfterPreviousExited = value; } }
        /// <summary>
        /// These last three belong to no program group.
        /// </summary>
        public bool RestartMP { get { return plugin.m_RestartMP; } set { plugin.m_RestartMP = value; } }
        public bool StopPlayer { get { return plugin.m_StopPlayer; } set { plugin.m_StopPlayer = value; } }
        public bool RestartPlayer { get { return plugin.m_RestartPlayer; } set { plugin.m_RestartPlayer = value; } }
    }
}
