namespace CZTB
{
    /// <summary>
    /// 数据输出设备类型（HardWareCfg.ini [SystemParameter] OutSourceType，-1 为无）：
    /// 0 为本公司通道数据输出（DHCOutData 的类型也是 0）
    /// </summary>
    public enum OutSourceType
    {
        OutSourceType_DHC_Chn = 0,
    }
}
