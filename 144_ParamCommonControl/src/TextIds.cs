namespace ParamCommonControl
{
    // 本部件界面文字在 language.xml 中的编号（MultiLanguage.GetText 的参数）。
    // 树中没有文件记载这些编号的值：以下数值为选定值（61001 起，不与已用编号重叠）。

    /// <summary>
    /// 路径选择树（LeftTreeView）的文字
    /// </summary>
    public static class LangResource
    {
        public const int Str_CannotSetThisFolderAsDefault = 61001;
        public const int Str_DefaultWorkFolder = 61002;
        public const int Str_Desktop = 61003;
        public const int Str_DeviceHoldFolder = 61004;
        public const int Str_FolderAlreadyExists = 61005;
        public const int Str_FolderOpenFailed = 61006;
        public const int Str_InputFolderName = 61007;
        public const int Str_MyDocuments = 61008;
        public const int Str_MyDocumentsFolder = 61009;
        public const int Str_NewFolder = 61010;
        public const int Str_PathBoxNote = 61011;
        public const int Str_RenameFolder = 61012;
        public const int Str_RenameFolderFailed = 61013;
        public const int Str_ThisComputer = 61014;
        public const int Str_ThisPC = 61015;
        public const int Str_UnableToCreateFolderInCurrentDirectory = 61016;
        public const int Str_UnableToRenameThisFolder = 61017;
    }

    /// <summary>
    /// 触发、磁盘信号源等界面的文字
    /// </summary>
    public enum IDs
    {
        Id_ChannelItemDisk_DownLoadSignalDataFailed = 61101,
        Id_ChannelItemDisk_ReadDataEmpty,
        Id_No,
        Id_Signal,
        Id_StorageIntoCycle,
        Id_Trige_AlmBeyond,
        Id_Trige_ContinueRun,
        Id_Triger_IoDropping,
        Id_Triger_IoRising,
        Id_Triger_Level,
        Id_Triger_Max_Amp,
        Id_TriggerSetup_DefaultSignal,
        Id_Trigger_HLSampleLevel,
        Id_Yes,
    }

    /// <summary>
    /// IO 触发界面的文字
    /// </summary>
    public enum enText
    {
        eD4IODefine_1 = 61201,
        eD4IOTrigger_IOoutput_All,
        eDM_DHM_IDC_BTN_LIMIT_OK,
        eDM_DHM_IDC_BTN_OUTPUT_SETUP,
        eD_Disable,
        eD_IO_HighLevel,
        eD_IO_LowLevel,
        eD_IO_Setup,
    }

    /// <summary>
    /// IO 输出触发行的文字
    /// </summary>
    public enum GlobalString
    {
        str_SelectChn = 61301,
        str_Threshold,
        str_TrigCondition,
    }

    /// <summary>
    /// 材料库提示
    /// </summary>
    public enum CUEMsgId
    {
        ResourceAccessFail = 61401,
    }

    /// <summary>
    /// 连接机器项的右键菜单文字
    /// </summary>
    public enum ModuleMsgID
    {
        ReLinkChannel = 61501,
        RemoveChannel,
    }
}
