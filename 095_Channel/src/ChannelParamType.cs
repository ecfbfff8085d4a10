namespace Channel
{
    /// <summary>
    /// 界面修改CAN信号时，指明写回CANSignalParam的是哪一项（值只在程序内使用，顺序为选定）
    /// </summary>
    public enum ChannelParamType
    {
        Channel_Name,
        Channel_Status,
        Channel_Unit,
        Channel_Color,
        Channel_ValueType,
        Channel_OutputValue,
        Channel_OutputChn,
        Channel_DataFormat,
        Channel_DataType,
        Channel_StartPos,
        Channel_Length,
        Channel_Factor,
        Channel_Offset,
        Channel_Maximum,
        Channel_Minimum,
        Channel_TimeSignalType,
        Channel_TimeSignalSerialNumber,
        Channel_IsUseCycleSend,
        Channel_IsUseRelation,
        Channel_HasRelated,
        Channel_Relation,
        Channel_MultipleValue,
        Channel_RelMessName,
        Channel_RelChnName,
        Channel_RelStartValue,
        Channel_RelEndValue,
        Channel_RelSpaceValue
    }
}
