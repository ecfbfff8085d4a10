/*
 * Bar chart that refreshes one value per run by pairing a bar drawer with a bar signal reader.
 * GetCurrentValue has the reader pull data from the signal and stores the result in
 * m_oCurrentValue. SetDrawValue then hands that value and the reader's second value to the drawer,
 * so it must follow GetCurrentValue to show fresh data.
 */
using System.Windows.Forms;
using System.Windows;

namespace ViewControl
{
    /// <summary>
    /// 条图，每次运行都刷新一个点
    /// </summary>
    class NewBarChat : BaseDrawChat
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public NewBarChat()
            : base()
        {
            // Both base fields are given the bar-specific types here, which is what lets the
            // casting getters below return non-null.
            m_BaseDrawGraph = new NewDrawBarGraph();
            m_BaseGetSignalValue = new NewGetBarSignalValue();
        }

        /// <summary>
        /// 获取条图
        /// </summary>
        public NewDrawBarGraph GetNewDrawBarGraph()
        {
            return (m_BaseDrawGraph as NewDrawBarGraph);
        }

        /// <summary>
        /// 获取条图取值类
        /// </summary>
        public NewGetBarSignalValue GetNewGetBarSignalValue()
        {
            return (m_BaseGetSignalValue as NewGetBarSignalValue);
        }

        /// <summary>
        /// 获取当前值，必须实现
        /// </summary>
        public override void GetCurrentValue()
        {
            //设置信号源值
            GetNewGetBarSignalValue().GetDataFromSignal();
            //获取当前值
            m_oCurrentValue = GetNewGetBarSignalValue().GetCurrentValue();
        }

        /// <summary>
        /// 设置数据到条图画图类中去，具体实现
        /// </summary>
        protected override void SetDrawValue()
        {
            // The second value is the minimum when the statistic type is 2 and 0 for the other
            // time-series statistics.
            GetNewDrawBarGraph().SetDrawValue(m_oCurrentValue, GetNewGetBarSignalValue().GetValue2());
        }
    }
}
