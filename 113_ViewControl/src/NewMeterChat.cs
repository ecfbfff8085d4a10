/*
 * Builds a meter chart from NewGetMeterSignalValue to read the value and NewDrawMeterGraph to draw
 * it. GetCurrentValue reads the signal first and then copies the result into m_oCurrentValue.
 */
using System.Drawing;
using AnalysisInterface;
using ObdeVio;
using Algorithm;

namespace ViewControl
{
    /// <summary>
    /// 液晶表Meter显示
    /// </summary>
    class NewMeterChat : BaseDrawChat
    {
        #region 公共函数

        public NewMeterChat()
            : base()
        {
            m_BaseGetSignalValue = new NewGetMeterSignalValue();
            m_BaseDrawGraph = new NewDrawMeterGraph();
        }

        public NewDrawMeterGraph GetNewDrawMeterGraph()
        {
            return m_BaseDrawGraph as NewDrawMeterGraph;
        }


        public NewGetMeterSignalValue GetNewGetMeterSignalValue()
        {
            return m_BaseGetSignalValue as NewGetMeterSignalValue;
        }

        #endregion

        #region 重载函数
        protected override SolidBrush GetCurrentDrawBrush()
        {
            // Returns null, so the meter supplies no current-value brush.
            return null;
        }

        public override void GetCurrentValue()
        {
            GetNewGetMeterSignalValue().GetDataFromSignal();
            m_oCurrentValue = GetNewGetMeterSignalValue().GetCurrentValue();
        }
        #endregion
    }
}
