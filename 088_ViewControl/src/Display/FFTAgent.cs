/*
 * Builds the settings for one chart line whose Y data is drawn from a source signal and whose X
 * data comes from the shared signal query. GetLineCondition fills an AddLineInfo from the agent's
 * state and returns false when the source signal or query is missing.
 */
namespace Display
{
    using Algorithm;

    class FFTAgent : BaseAgent
    {
        /// <summary>
        /// Must be set before GetLineCondition is called, or it returns false; its serial number
        /// and type feed the Y query.
        /// </summary>
        public Signal m_SourceSignal;

        public override bool GetLineCondition(out AddLineInfo addline)
        {
            // The out parameter is assigned before the checks, so on a false result the caller
            // still gets an empty AddLineInfo.
            addline = new AddLineInfo();

            if (m_SourceSignal == null)
            {
                return false;
            }
            if (m_iSignalInfoQuery == null)
            {
                return false;
            }

            addline.condition.m_Scale.m_nYScaleType = SCALE_TYPE.SCALE_TYPE_AUTO;
            addline.condition.m_Scale.m_nXScaleType = m_nXScaleType;
            // The value 11 is repeated in the Y signal type at 37 and in the call at 46; these
            // uses should stay in step.
            addline.condition.m_YSignalType = 11;
            addline.condition.m_YDataType = 1;
            addline.condition.m_Cursor.ChangeCursorType(m_CursorType);

            addline.origin.m_XAxisDataCondition.SignalQuery = m_iSignalInfoQuery;
            addline.origin.m_XAxisDataCondition.m_bBufferRead = m_bBufferRead;
            addline.origin.m_XAxisDataCondition.m_bFreeze = m_bFreeze;

            addline.origin.m_YAxisDataCondition.m_strRunSerialNumber = m_strYRunSerialNumber;
            addline.origin.m_YAxisDataCondition.m_strRunName = m_strYRunName;
            addline.origin.m_YAxisDataCondition.m_strSourceSignalSerialNumber = m_SourceSignal.GetSerialNumber();
            addline.origin.m_YAxisDataCondition.m_nSourceSignalType = m_SourceSignal.GetSignalType();
            addline.origin.m_YAxisDataCondition.m_nSignalType = 11;
            addline.origin.m_YAxisDataCondition.SignalQuery = m_iSignalInfoQuery;
            addline.origin.m_YAxisDataCondition.m_bBufferRead = m_bBufferRead;
            addline.origin.m_YAxisDataCondition.InitQueryParam(m_iSignalInfoQuery, m_SourceSignal.GetSignalType(), m_SourceSignal.GetSerialNumber());
            addline.origin.m_YAxisDataCondition.m_bFreeze = m_bFreeze;

            addline.m_Custom = m_UseLineCustom;
            addline.condition.m_nDigitsX = m_nXDigits;
            addline.condition.m_nDigitsY = m_nYDigits;
            // This is called last, once origin and condition are filled, with the same query, type
            // 11 and the source's type and serial number.
            CommonDefine.InitOriginCondition(addline.origin, addline.condition, m_iSignalInfoQuery, 11, m_SourceSignal.GetSignalType(), m_SourceSignal.GetSerialNumber(), false);
            return true;
        }
    }
}
