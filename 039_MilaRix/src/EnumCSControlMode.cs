namespace MilaRix
{
    /// <summary>
    /// C/S 模式下客户端的控制模式（IMainController.GetCSControlMode 的返回值）
    /// </summary>
    public static class EnumCSControlMode
    {
        /// <summary>
        /// 0：与快照一起时为回放/配置模式，不做测量（同 JalbeZa.IsModuleVisible 中的判断）
        /// </summary>
        public const int Pressure = 0;
    }
}
