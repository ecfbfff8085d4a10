namespace Channel
{
    /// <summary>
    /// 客户端/服务器控制方式（IMainController.GetCSControlMode）：1 为 LinkBox（单机）方式，
    /// 此时接口设置与机器浮窗用通用视图（InterfaceWindow 同样以 1 选 CommonView）
    /// </summary>
    public enum Channel_CsHardwareType
    {
        LinkBoxMode = 1,
    }
}
