/*
 * Holds one chart's display settings and writes them to and reads them from XML child elements
 * under the same tag constants. The settings are digit count, coordinate range and its visibility,
 * max/min display, display type and an alarm model. The display type is stored as its int value
 * and cast back on load. The alarm model saves and loads itself into the same element through its
 * own layout methods.
 */
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public class DisplayParam
    {
        public const string XML_BARPARAM = "DisplayParam";
        private const string Xml_DigitalCount = "DigitalCount";
        private const string XML_IsShowSetCoordinate = "IsShowSetCoordinate";
        private const string XML_MinCoordValue = "MinCoordValue";
        private const string XML_MaxCoordValue = "MaxCoordValue";
        private const string XML_IsShowMaxMinValue = "IsShowMaxMinValue";
        private const string XML_DispalyType = "DispalyType";

        public int m_DigitalCount;                                          //数字位数
        public bool m_IsShowSetCoordinate;                                  //是否显示坐标轴
        public double m_dMinCoordValue;                                     //最小值
        public double m_dMaxCoordValue;                                     //最大值
        public bool m_IsShowMaxMinValue;                                    //是否显示最大值最小值
        /// <summary>
        /// Created in the constructor; SaveParam and LoadParam call into it, so it must not be null
        /// when either runs.
        /// </summary>
        public AlarmModel AlarmModel;                                       //报警参数
        public DisplayType m_DispalyType;                                   //显示类型

        public DisplayParam()
        {
            /*************数字***************/
            m_DigitalCount = 3;
            /*************坐标轴*************/
            m_IsShowSetCoordinate = false;
            // The default axis range runs from -20000 to 20000.
            m_dMinCoordValue = -20000;
            m_dMaxCoordValue = 20000;
            /*************最值*************/
            m_IsShowMaxMinValue = false;
            /*************报警*************/
            AlarmModel = new AlarmModel();
            /*********显示类型**************/
            m_DispalyType = DisplayType.Bar;
            
        }
        /// <summary>
        /// Every setting goes in as a child of the given element, and the alarm model is written
        /// last into the same element.
        /// </summary>
        public void SaveParam(XmlElement element)
        {
            /*************数字***************/
            ObdeVio.ExtFun.AddChild(element, Xml_DigitalCount, m_DigitalCount);
            /*************坐标轴*************/
            ObdeVio.ExtFun.AddChild(element, XML_IsShowSetCoordinate, m_IsShowSetCoordinate);
            ObdeVio.ExtFun.AddChild(element, XML_MinCoordValue, m_dMinCoordValue);
            ObdeVio.ExtFun.AddChild(element, XML_MaxCoordValue, m_dMaxCoordValue);
            /*************最值*************/
            ObdeVio.ExtFun.AddChild(element, XML_IsShowMaxMinValue, m_IsShowMaxMinValue);
            /*************显示类型*************/
            ObdeVio.ExtFun.AddChild(element, XML_DispalyType, (int)m_DispalyType);
            /*************报警*************/
            AlarmModel.SaveLayOut(element);
        }

        /// <summary>
        /// Expects a node written by SaveParam, since both read and write the same tag names.
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            /*************数字***************/
            ObdeVio.ExtFun.GetValue(node, Xml_DigitalCount, ref m_DigitalCount);
            /*************坐标轴*************/
            ObdeVio.ExtFun.GetValue(node, XML_IsShowSetCoordinate, ref m_IsShowSetCoordinate);
            ObdeVio.ExtFun.GetValue(node, XML_MinCoordValue, ref m_dMinCoordValue);
            ObdeVio.ExtFun.GetValue(node, XML_MaxCoordValue, ref m_dMaxCoordValue);
            /*************最值*************/
            ObdeVio.ExtFun.GetValue(node, XML_IsShowMaxMinValue, ref m_IsShowMaxMinValue);
            /*************显示类型*************/
            int nValue = 0;
            // nValue starts at 0 before GetValue runs.
            ObdeVio.ExtFun.GetValue(node, XML_DispalyType, ref nValue);
            // Whatever int is read is cast without a range check, as C# enum casts do not validate
            // against the defined members.
            m_DispalyType = (DisplayType)nValue;
            /*************报警*************/
            AlarmModel.LoadLayOut(node);
        }
    }
}
