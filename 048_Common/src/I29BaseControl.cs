namespace Common
{
    /// <summary>
    /// 外部数据源(NI、PFI)控制的公共接口：启用状态、连接状态和数据源服务器地址
    /// </summary>
    public interface I29BaseControl
    {
        bool IsUse();
        bool IsLink();
        bool GetStatus(out string strServerIP, out int nPort);
        bool SetStatus(bool bUse, string strServerIP, int nPort);
    }
}
