/*
 * Builds the description of one chart line whose Y data comes from a chosen source signal, filling
 * scale, cursor, digit and X/Y data-query settings from the agent's inherited fields.
 * GetLineCondition returns false with an empty AddLineInfo until both the source signal and the
 * signal query are set. The same signal type 14, source type and serial number are written into
 * several places and must stay consistent.
 */
using Algorithm;

namespace Display
{
    class OctaveAgent : BaseAgent
    {
        public Signal m_SourceSignal = null;

        public override bool GetLineCondition(out AddLineInfo addline)
        {
            addline = new AddLineInfo();
            // Both checks guard the dereferences below: the source signal is read for its serial
            // number and type, and the query is handed to InitQueryParam and InitOriginCondition.
            if (m_SourceSignal == null || m_iSignalInfoQuery == null)
            {
                return false;
            }

            addline.condition.m_Scale.m_nYScaleType = SCALE_TYPE.SCALE_TYPE_AUTO;
            addline.condition.m_Scale.m_nXScaleType = m_nXScaleType;
            // Signal type 14 is repeated for the Y origin and in InitOriginCondition, so change
            // all three together.
            addline.condition.m_YSignalType = 14;
            addline.condition.m_YDataType = 1;
            addline.condition.m_Cursor.ChangeCursorType(m_CursorType);

            addline.origin.m_XAxisDataCondition.SignalQuery = m_iSignalInfoQuery;
            addline.origin.m_XAxisDataCondition.m_bBufferRead = m_bBufferRead;
            addline.origin.m_XAxisDataCondition.m_bFreeze = m_bFreeze;

            addline.origin.m_YAxisDataCondition.m_strRunSerialNumber = m_strYRunSerialNumber;
            addline.origin.m_YAxisDataCondition.m_strRunName = m_strYRunName;
            addline.origin.m_YAxisDataCondition.m_strSourceSignalSerialNumber = m_SourceSignal.GetSerialNumber();
            addline.origin.m_YAxisDataCondition.m_nSourceSignalType = m_SourceSignal.GetSignalType();
            addline.origin.m_YAxisDataCondition.m_nSignalType = 14;
            addline.origin.m_YAxisDataCondition.SignalQuery = m_iSignalInfoQuery;
            addline.origin.m_YAxisDataCondition.m_bBufferRead = m_bBufferRead;
            addline.origin.m_YAxisDataCondition.InitQueryParam(m_iSignalInfoQuery, m_SourceSignal.GetSignalType(), m_SourceSignal.GetSerialNumber());
            addline.origin.m_YAxisDataCondition.m_bFreeze = m_bFreeze;

            addline.m_Custom = m_UseLineCustom;
            addline.condition.m_nDigitsX = m_nXDigits;
            addline.condition.m_nDigitsY = m_nYDigits;

            // Called last, after the origin and condition are filled, with the same query, type
            // 14, source type and serial number used above.
            CommonDefine.InitOriginCondition(
                addline.origin,
                addline.condition,
                m_iSignalInfoQuery,
                14,
                m_SourceSignal.GetSignalType(),
                m_SourceSignal.GetSerialNumber(),
                false);
            return true;
        }
    }
}
