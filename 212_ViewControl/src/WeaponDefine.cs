using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// Text ids of the weapon chart. No file records them; the numbers are chosen (66400-66414).
    /// </summary>
    public enum WeaponText
    {
        Text_Please_Select_Correct_Signal = 66401,
        Text_Quality_Cant_Zero = 66402,
        Text_E0_Cant_Zero = 66403,
        Text_Integral_Up_Err = 66404,
        Text_Integral_Down_Err = 66405,
        Text_Integral_Not_Get_True = 66406,
        Text_File_Save = 66407,
        Text_File_Save_Success = 66408,
        Text_File_Save_Error = 66409,
        Text_File_Filter = 66410,
        Text_Select_CSV_File = 66411,
        Text_jwl_Speed_File_Err = 66412,
        Text_Read_CSV_File_Success = 66413,
        Text_jwl_Speed_Err = 66414,
    }

    public enum DefaultLanguageInt
    {
        Text_Instance_Need_Load_File_First = 66400,
    }

    /// <summary>
    /// The signal types whose signals the chart offers (Analysis.FindSignal compares signal types):
    /// the measured time signals and the virtual-channel time signals (the latter inferred).
    /// </summary>
    public enum eSignalGroup
    {
        GroupAnalog = SIGNAL_TYPE.SIGNAL_TYPE_TIME,
        GroupOther = SIGNAL_TYPE.SIGNAL_TYPE_VIR_TIME,
    }

    /// <summary>
    /// Query ids of the weapon chart; the number is chosen apart from Display's QUERY_ID values.
    /// </summary>
    public enum OperateID
    {
        ID_QUERY_GETSHAREDATA = 66420,
    }
}
