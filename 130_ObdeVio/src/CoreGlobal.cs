namespace ObdeVio
{
    /// <summary>
    /// 全局定义
    /// </summary>
    public static class CoreGlobal
    {
        /// <summary>
        /// 仪器的接口类型(DHHardwareAlgorithm.m_nInterfaceType)
        /// 取值是选定的：接口类型2、7、8在IsNewParseRotateValue中按数值另行判断，光纤和WiFi须与之不同
        /// </summary>
        public enum DHINTERFACE_TYPE
        {
            INTERFACE_TYPE_ORIGINALU1 = 0,      //原有U1接口(默认)
            INTERFACE_TYPE_OPTICALFIBRE = 11,   //光纤接口
            INTERFACE_TYPE_WiFi = 12            //WiFi接口
        }
    }
}
