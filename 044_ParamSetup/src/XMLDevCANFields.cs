namespace ParamSetup
{
    /// <summary>
    /// CAN报文位图的字段排布：一行是一个字节，首列为字节号表头，其后8列为位7..0
    /// </summary>
    public class XMLDevCANFields
    {
        public static readonly XMLDevCANFields Instance = new XMLDevCANFields();

        //最大的列序号（从0起），位图共9列，同EditCanWindow.RefreshChannelCanUI
        public int GetMaxChildIndex()
        {
            return 8;
        }
    }
}
