namespace Channel
{
    /// <summary>
    /// 界面修改CAN报文时，指明写回CANMessageParam的是哪一项（值只在程序内使用，顺序为选定）
    /// </summary>
    public enum MessageParamType
    {
        Message_Name,
        Message_ID,
        Message_Type,
        Message_DataLength,
        Message_OutPutCyc,
        Message_SignalList
    }
}
