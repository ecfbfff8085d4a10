using System.Globalization;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// RS485子设备(温控箱、程控电源、冷水机、U8555P温湿度箱、PBZ40电源)的测量参数：
    /// 串口设置同RS422Param，另带设备的设定值，导出/导入时写入、读出xml节点
    /// </summary>
    public abstract class RS485DeviceParam : RS422Param
    {
        //设定值的名称与取值，派生类按字段列出
        protected abstract string[] GetNames();
        protected abstract float GetValue(int index);
        protected abstract void SetValue(int index, float value);

        //最近一次保存(下传前)的设定值，xml文本
        public string m_StrSaved = "";

        //保存当前设定值
        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement(GetType().Name);
            doc.AppendChild(node);
            Save(node);
            m_StrSaved = doc.OuterXml;
        }

        public override void Save(XmlElement node)
        {
            base.Save(node);
            string[] names = GetNames();
            for (int i = 0; i < names.Length; i++)
            {
                XmlElement child = node.OwnerDocument.CreateElement(names[i]);
                child.InnerText = GetValue(i).ToString(CultureInfo.InvariantCulture);
                node.AppendChild(child);
            }
        }

        public override void Load(XmlNode node)
        {
            base.Load(node);
            string[] names = GetNames();
            foreach (XmlNode child in node.ChildNodes)
            {
                int index = System.Array.IndexOf(names, child.Name);
                float value;
                if (index >= 0 && float.TryParse(child.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    SetValue(index, value);
            }
        }
    }

    /// <summary>
    /// 程控电源：过压/过流/过功率保护，电压、电流的上下限、设定值与变化速度
    /// </summary>
    public class RS485PowerControlParam : RS485DeviceParam
    {
        public float m_OverVoltage;
        public float m_OverElectric;
        public float m_OverPower;
        public float m_LowVoltage;
        public float m_UpVoltage;
        public float m_SetVoltage;
        public float m_VoltageSpeed;
        public float m_LowElectric;
        public float m_UpElectric;
        public float m_SetElectric;
        public float m_ElectricSpeed;

        private static readonly string[] s_Names = { "OverVoltage", "OverElectric", "OverPower", "LowVoltage", "UpVoltage",
            "SetVoltage", "VoltageSpeed", "LowElectric", "UpElectric", "SetElectric", "ElectricSpeed" };

        protected override string[] GetNames() { return s_Names; }

        protected override float GetValue(int index)
        {
            float[] values = { m_OverVoltage, m_OverElectric, m_OverPower, m_LowVoltage, m_UpVoltage,
                m_SetVoltage, m_VoltageSpeed, m_LowElectric, m_UpElectric, m_SetElectric, m_ElectricSpeed };
            return values[index];
        }

        protected override void SetValue(int index, float value)
        {
            switch (index)
            {
                case 0: m_OverVoltage = value; break;
                case 1: m_OverElectric = value; break;
                case 2: m_OverPower = value; break;
                case 3: m_LowVoltage = value; break;
                case 4: m_UpVoltage = value; break;
                case 5: m_SetVoltage = value; break;
                case 6: m_VoltageSpeed = value; break;
                case 7: m_LowElectric = value; break;
                case 8: m_UpElectric = value; break;
                case 9: m_SetElectric = value; break;
                case 10: m_ElectricSpeed = value; break;
            }
        }
    }

    /// <summary>
    /// 冷水机(温湿度型时第二值为湿度)：温度、流量、湿度设定值
    /// </summary>
    public class RS485WaterParam : RS485DeviceParam
    {
        public float m_Temperature;
        public float m_Flux;
        public float m_Humidity;

        private static readonly string[] s_Names = { "Temperature", "Flux", "Humidity" };

        protected override string[] GetNames() { return s_Names; }

        protected override float GetValue(int index)
        {
            return index == 0 ? m_Temperature : index == 1 ? m_Flux : m_Humidity;
        }

        protected override void SetValue(int index, float value)
        {
            if (index == 0) m_Temperature = value;
            else if (index == 1) m_Flux = value;
            else m_Humidity = value;
        }
    }

    /// <summary>
    /// 温控箱：机号与所选工艺组
    /// </summary>
    public class RS485TemperBoxParam : RS485DeviceParam
    {
        public short m_MachineID;
        public int m_SelectGroupID;
        public string m_StrSelectGroupInfo = "";
        public string m_SignalTime = "";

        private static readonly string[] s_Names = { "MachineID", "SelectGroupID" };

        protected override string[] GetNames() { return s_Names; }

        protected override float GetValue(int index)
        {
            return index == 0 ? m_MachineID : m_SelectGroupID;
        }

        protected override void SetValue(int index, float value)
        {
            if (index == 0) m_MachineID = (short)value;
            else m_SelectGroupID = (int)value;
        }

        public override void Save(XmlElement node)
        {
            base.Save(node);
            XmlElement info = node.OwnerDocument.CreateElement("SelectGroupInfo");
            info.InnerText = m_StrSelectGroupInfo;
            node.AppendChild(info);
            XmlElement time = node.OwnerDocument.CreateElement("SignalTime");
            time.InnerText = m_SignalTime;
            node.AppendChild(time);
        }

        public override void Load(XmlNode node)
        {
            base.Load(node);
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == "SelectGroupInfo") m_StrSelectGroupInfo = child.InnerText;
                else if (child.Name == "SignalTime") m_SignalTime = child.InnerText;
            }
        }
    }

    /// <summary>
    /// U8555P温湿度箱：运行方式(1定值/2程序/3…)、两路温度与湿度设定、四路时间信号
    /// </summary>
    public class RS485U8555PParam : RS485DeviceParam
    {
        public int m_Mode = 1;
        public float m_Temp1;
        public float m_Temp2;
        public float m_Huminity;
        public int m_TSL1;
        public int m_TSL2;
        public int m_TSL3;
        public int m_TSL4;

        private static readonly string[] s_Names = { "Mode", "Temp1", "Temp2", "Huminity", "TSL1", "TSL2", "TSL3", "TSL4" };

        protected override string[] GetNames() { return s_Names; }

        protected override float GetValue(int index)
        {
            float[] values = { m_Mode, m_Temp1, m_Temp2, m_Huminity, m_TSL1, m_TSL2, m_TSL3, m_TSL4 };
            return values[index];
        }

        protected override void SetValue(int index, float value)
        {
            switch (index)
            {
                case 0: m_Mode = (int)value; break;
                case 1: m_Temp1 = value; break;
                case 2: m_Temp2 = value; break;
                case 3: m_Huminity = value; break;
                case 4: m_TSL1 = (int)value; break;
                case 5: m_TSL2 = (int)value; break;
                case 6: m_TSL3 = (int)value; break;
                case 7: m_TSL4 = (int)value; break;
            }
        }
    }

    /// <summary>
    /// PBZ40电源：所选程序号(从1起)
    /// </summary>
    public class RS485PBZ40Param : RS485DeviceParam
    {
        public int m_ProgramName = 1;

        private static readonly string[] s_Names = { "ProgramName" };

        protected override string[] GetNames() { return s_Names; }

        protected override float GetValue(int index) { return m_ProgramName; }

        protected override void SetValue(int index, float value) { m_ProgramName = (int)value; }
    }
}
