namespace ModalAnalysis
{
    /// <summary>
    /// Text ids (MultiLanguage) of the modal views' menus, labels and files. Where a file records the text's id
    /// it is used; the ids 62630-62640 are chosen (no file records them).
    /// </summary>
    public static class DHLanguageManager
    {
        public enum TextId
        {
            IA_RealPart = 19944,            // 实部
            IA_ImaginaryPart = 19945,       // 虚部
            IA_Magnitude = 19946,           // 幅值
            P3_LinearAxis = 7639,           // 线性
            ParameterFileFullPath = 62630,  // chosen: the search pattern of the modal parameter files, "*.dhmp"
            ExportingModalData = 62631,     // chosen
            ID_MeasuringPoint = 62632,      // chosen: "Point {0}"
            LI_Sequence = 62633,            // chosen
            dBReference = 4819,             // the dB reference input, as in ModalControl's FreqBaseControl
            CP_ShowRepresentation = 62635,  // chosen
            CP_Cursor = 62636,              // chosen
            P3_ShowCursorValue = 62637,     // chosen
            P3_LogarithmicAxis = 62638,     // chosen
            P3_DecibelsAxis = 62639,        // chosen
        }
    }

    /// <summary>
    /// Text ids (MultiLanguage) of the MAC/MSF tables; TXT_Number is chosen (no file records it).
    /// </summary>
    public enum LangItem
    {
        TXT_Frequency = 20030,  // 频率
        TXT_Freq = 20030,
        TXT_Number = 62640,     // chosen: "#{0}"
    }
}
