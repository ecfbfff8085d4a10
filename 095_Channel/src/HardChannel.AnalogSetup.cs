using System;
using System.Collections.Generic;

namespace Channel
{
    /// <summary>
    /// 模拟通道设置(AnalogSetup)用到的通道成员：传感器编号、灵敏度修正值和显示开关
    /// </summary>
    public partial class HardChannel
    {
        public short m_SensorID;        //传感器库中的传感器编号，0为未选传感器
        public float m_fltSlope = 1;    //传感器灵敏度修正值

        //平衡后的零点超出满度
        public bool IsZeroOverload()
        {
            return m_fltFullValue > 0 && Math.Abs(m_fltZeroValue) > m_fltFullValue;
        }

        //量程(工程)单位
        public string GetRangeUnit() { return GetUnit(); }

        //物理量可换算成电压：使用灵敏度换算时(见IsUnitShowElc)
        public bool IsAllowConvertPhysicsToVlt() { return !IsUnitShowElc(); }

        //满度值、满度单位：模拟通道
        public bool IsShowFullValue() { return IsAnalogChn(); }
        public bool IsShowRandUnit() { return IsAnalogChn(); }

        //量程：测量类型有可选量程时
        public bool IsShowMeterage()
        {
            List<string> lstMeterage = IniCfgQuery.GetMeterageByMeasureType(MeasureType);
            return lstMeterage != null && lstMeterage.Count > 0;
        }
    }
}
