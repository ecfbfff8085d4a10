namespace ViewControl
{
    using Algorithm;

    /// <summary>
    /// Text ids of the AC speciality chart's messages and file dialogs; no file records them, so
    /// their numbers are chosen (67301-67309).
    /// </summary>
    public enum MsgText
    {
        Msg_ImportSettingOK = 67301,
        Msg_ImportWarning = 67302,
        Msg_PleaseChoosedGroup = 67303,
        Msg_AffirmDelGroup = 67304,
        Msg_SaveControlLayout = 67305,
        Msg_DHXmlFile = 67306,
        Msg_ExportSettingOK = 67307,
    }

    public static class MsgCommon
    {
        public const int edtXml = 67308;
    }

    public enum MsgAlg
    {
        Msg_Space = 67309,      //下拉框首项的空白信号名
    }

    /// <summary>
    /// Channel kinds the groups take their phase signals from. FindSignal matches them against
    /// Signal.GetSignalType(); every such analog channel gives a time-domain signal
    /// (SIGNAL_TYPE.SIGNAL_ANALOG), and no file records other numbers for them.
    /// </summary>
    public enum AlgSignalFlag
    {
        SFlag_ModalElectric = SIGNAL_TYPE.SIGNAL_ANALOG,
        SFlag_ModalAC = SIGNAL_TYPE.SIGNAL_ANALOG,
        SFlag_SampleElectric = SIGNAL_TYPE.SIGNAL_ANALOG,
        SFlag_SampleAC = SIGNAL_TYPE.SIGNAL_ANALOG,
        SFlag_AnalogDC = SIGNAL_TYPE.SIGNAL_ANALOG,
    }
}
