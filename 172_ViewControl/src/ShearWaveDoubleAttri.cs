/*
 * Extends SignalAttri with a color flag and a channel index. Clone adds no copying of its own and
 * depends on base.Clone returning an instance of this type.
 */
using Algorithm;
using ObdeVio;

namespace ViewControl
{
    public class ShearWaveDoubleAttri : SignalAttri
    {
        protected const string XML_DATATYPE = "DataType";

        //SetColor
        public bool m_bRed = false;

        //通道号
        public int m_nChnIdx = 0;

        #region 基类函数
        public override SignalAttri Clone()
        {
            // If base.Clone returns some other SignalAttri type, this cast throws
            // InvalidCastException.
            ShearWaveDoubleAttri tmpAttri = (ShearWaveDoubleAttri)base.Clone();
            return tmpAttri;
        }
        #endregion

    }
}
