/*
 * Holds the settings for saving AE events and deciding alarms, starts them at fixed defaults, and
 * moves them to and from XML child nodes named by the constant tags. LoadAlgParam and SaveAlgParam
 * use the same tag for each field, so a node written by one can be read back by the other.
 * IsSameParam compares every field to detect a change. Clone gives an independent copy because all
 * fields are value types.
 */
using System;
using System.Xml;
using Algorithm;

namespace Algorithm
{
    public class AESaveSetParam
    {
        public const string AESAVESETPARAM = "AESaveSetParam";
        /// <summary>
        /// Tag names of the child nodes, one per field; renaming one changes which XML node is read
        /// and written for that field.
        /// </summary>
        protected const string XML_AEPDT = "AEPDT";
        protected const string XML_AEHDT = "AEHDT";
        protected const string XML_AEHLT = "AEHLT";
        protected const string XML_UPVALUE = "UpValue";
        protected const string XML_ZENGYIVSLUE = "ZengYiValue";
        protected const string XML_SAVEPOINTS = "SavePoints";
        protected const string XML_DELAYPOINTS = "DelayPoints";
        protected const string XML_ISMULTITOUCH = "IsMultiTouch";
        protected const string XML_TOUCHTIMES = "TouchTimes";
        //m_AEPDT如果>0，那么对于AE检测，如果两个事件既在m_AEPDT之外又在MAEHLT里面，那么就需要报警
        public int m_AEPDT;
        //m_AEHDT，如果两个事件在m_AEHDT里，那么一定需要报警
        public int m_AEHDT;
        //m_AEHLT,如果第一个事件在m_AEHDT到m_AEHLT之内，另一个事件才可能满足报警
        public int m_AEHLT;
        //m_UpValue,事件值高于该值的才能报警，使用独立事件
        public double m_UpValue;
        //m_ZengYiValue,第二个事件的值比第一个事件事件高该值，报为合理，否则报为不合理
        public double m_ZengYiValue;
        //m_SavePoints，最少保留的点
        public int m_SavePoints;
        //m_DelayPoints,高于多少个数据才有可能报警
        public int m_DelayPoints;
        // m_isMultiTouch, 是否采用AE+TouchTimes采用的方法判断发射
        public bool m_isMultiTouch;
        //m_TouchTimes,拥有AE事件的独立峰的数量
        public int m_TouchTimes;
        /// <summary>
        /// Any field that LoadAlgParam does not overwrite keeps the value set here, for example
        /// 1024 saved points and 256 delay points.
        /// </summary>
        public AESaveSetParam()
        {
            m_AEPDT = 1000;
            m_AEHDT = 2000;
            m_AEHLT = 2000;
            m_UpValue = 0.0;
            m_ZengYiValue = 0.0;
            m_SavePoints = 1024;
            m_DelayPoints = 256;
            m_isMultiTouch = true;
            m_TouchTimes = 0;
        }

        /// <summary>
        /// Returns true only when all nine fields match; param must not be null. The doubles are
        /// compared with Equals, so two NaN values count as equal where == would not.
        /// </summary>
        public bool IsSameParam(AESaveSetParam param)
        {
            if (param.m_AEPDT != m_AEPDT)
                return false;
            if (param.m_AEHDT != m_AEHDT)
                return false;
            if (param.m_AEHLT != m_AEHLT)
                return false;
            if (!param.m_UpValue.Equals(m_UpValue))
                return false;
            if (!param.m_ZengYiValue.Equals(m_ZengYiValue))
                return false;
            if (param.m_SavePoints != m_SavePoints)
                return false;
            if (param.m_DelayPoints != m_DelayPoints)
                return false;
            if (param.m_isMultiTouch != m_isMultiTouch)
                return false;
            if(param.m_TouchTimes == m_TouchTimes)
                return true;
            return false;
        }

        public AESaveSetParam Clone()
        {
            // MemberwiseClone copies fields shallowly, but every field is an int, double or bool,
            // so later changes to the copy never reach the original.
            return (AESaveSetParam)MemberwiseClone();
        }

        public void LoadAlgParam(XmlNode node)
        {
            // Each field is passed by ref, so GetValue can replace it with the child node's value;
            // a field it leaves unchanged keeps its earlier value.
            ObdeVio.ExtFun.GetValue(node, XML_AEPDT, ref m_AEPDT);
            ObdeVio.ExtFun.GetValue(node, XML_AEHDT, ref m_AEHDT);
            ObdeVio.ExtFun.GetValue(node, XML_AEHLT, ref m_AEHLT);
            ObdeVio.ExtFun.GetValue(node, XML_UPVALUE, ref m_UpValue);
            ObdeVio.ExtFun.GetValue(node, XML_ZENGYIVSLUE, ref m_ZengYiValue);
            ObdeVio.ExtFun.GetValue(node, XML_SAVEPOINTS, ref m_SavePoints);
            ObdeVio.ExtFun.GetValue(node, XML_DELAYPOINTS, ref m_DelayPoints);
            ObdeVio.ExtFun.GetValue(node, XML_ISMULTITOUCH, ref m_isMultiTouch);
            ObdeVio.ExtFun.GetValue(node, XML_TOUCHTIMES, ref m_TouchTimes);
        }

        public void SaveAlgParam(XmlElement node)
        {
            // Writes the fields under the same tags, and in the same order, that LoadAlgParam
            // reads them.
            ObdeVio.ExtFun.AddChild(node, XML_AEPDT, m_AEPDT);
            ObdeVio.ExtFun.AddChild(node, XML_AEHDT, m_AEHDT);
            ObdeVio.ExtFun.AddChild(node, XML_AEHLT, m_AEHLT);
            ObdeVio.ExtFun.AddChild(node, XML_UPVALUE, m_UpValue);
            ObdeVio.ExtFun.AddChild(node, XML_ZENGYIVSLUE, m_ZengYiValue);
            ObdeVio.ExtFun.AddChild(node, XML_SAVEPOINTS, m_SavePoints);
            ObdeVio.ExtFun.AddChild(node, XML_DELAYPOINTS, m_DelayPoints);
            ObdeVio.ExtFun.AddChild(node, XML_ISMULTITOUCH, m_isMultiTouch);
            ObdeVio.ExtFun.AddChild(node, XML_TOUCHTIMES, m_TouchTimes);
        }
    }
}
