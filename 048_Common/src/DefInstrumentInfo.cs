namespace Common.HardWareManage
{
    /// <summary>
    /// 默认仪器信息：IMainController.IsExistDefInstrumentType 所查的仪器类型
    /// </summary>
    public class DefInstrumentInfo
    {
        /// <summary>
        /// 仪器类型编号；树中无记载，为选定值
        /// </summary>
        public static class DefInstrumentType
        {
            public const int SIGNAL_SOURCE = 64;     //信号源
            public const int Novacom_Radio = 65;     //Novacom 无线电台
        }
    }
}
