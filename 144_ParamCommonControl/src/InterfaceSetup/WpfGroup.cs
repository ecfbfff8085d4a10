using System.Collections.Generic;
using ObdeVio;

namespace ParamCommonControl.InterfaceSetup
{
    /// <summary>
    /// 接口设置中的一组硬件：配置的接口/仪器类型，当前选择的接口/仪器类型，写回配置的键名
    /// </summary>
    class WpfGroup
    {
        private bool m_IsMultiGroup;
        public string GroupName { get; private set; }
        public int ConfigInterfaceType { get; private set; }
        public int ConfigInstrumentType { get; private set; }
        public string InterfaceNodeName { get; private set; }
        public string InstrumentNodeName { get; private set; }
        /// <summary>
        /// 接口 → 该接口下可选的仪器
        /// </summary>
        public KeyValueDict InterfaceOpotion { get; private set; }

        public int m_CurrentSelectInterfaceType;
        public int m_CurrentSelectInstrumentType;

        public WpfGroup(bool isMultiGroup, int groupIndex, int configInterfaceType, int configInstrumentType,
            string interfaceNodeName, string instrumentNodeName, KeyValueDict interfaceOption)
        {
            m_IsMultiGroup = isMultiGroup;
            GroupName = MultiLanguage.GetText(24416) + (groupIndex + 1).ToString(); //"通道组"
            ConfigInterfaceType = configInterfaceType;
            ConfigInstrumentType = configInstrumentType;
            m_CurrentSelectInterfaceType = configInterfaceType;
            m_CurrentSelectInstrumentType = configInstrumentType;
            InterfaceNodeName = interfaceNodeName;
            InstrumentNodeName = instrumentNodeName;
            InterfaceOpotion = interfaceOption ?? new KeyValueDict();
        }

        /// <summary>
        /// 选择与配置不同时的提示：多组时为组名（由调用者拼接前后文字），单组时为整句提示；未改变时为空。
        /// 31615（单组的重启提示）为选定编号，树中无记载。
        /// </summary>
        public string GetTipMessage()
        {
            if (m_CurrentSelectInterfaceType == ConfigInterfaceType && m_CurrentSelectInstrumentType == ConfigInstrumentType)
            {
                return "";
            }
            return m_IsMultiGroup ? GroupName : MultiLanguage.GetText(31615);
        }

        public override string ToString()
        {
            return GroupName;
        }
    }
}
