using Algorithm;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// 单片(不属应变花)的时间信号在样本号表中的通道：一个为应力通道，一个为基准通道；
    /// 取值时 MainPanel 让时间信号按 StrainType(应力1、基准0)给出各自的值
    /// </summary>
    public class StrainChannel : BaseChannel
    {
        public bool m_IsYingLi;

        public StrainChannel(Signal signal, NameType nameType, bool isYingLi)
            : base(signal, nameType)
        {
            m_IsYingLi = isYingLi;
            m_LineRegressInfo.m_IsYingLi = isYingLi;
            // text ids chosen (no file records them): 62741 stress, 62742 reference
            DataType = MultiLanguage.GetText(isYingLi ? 62741 : 62742);
        }

        public string DataType
        {
            get;
            set;
        }
    }
}
