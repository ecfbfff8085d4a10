/*
 * Fills an AddLineInfo from the agent's fields. Both axis data conditions are set up first. Then,
 * if a Y signal exists, the display condition is set (scales, signal and data types, cursors, Y
 * range and digits) and the origin is initialized through CommonDefine. Finally the stored time
 * window is fitted into the origin's screen time. The result is false only when there is no Y
 * signal.
 */
using System.Windows.Forms;
using Algorithm;

namespace Display
{
    public class LineAgent : BaseAgent
    {
        public override bool GetLineCondition(out AddLineInfo addline)
        {
            addline = new AddLineInfo();

            // Carries the customization flags raised by the Set… methods.
            addline.m_Custom = m_UseLineCustom;

            addline.origin.m_XAxisDataCondition.SignalQuery = m_iSignalInfoQuery;
            addline.origin.m_XAxisDataCondition.m_strRunSerialNumber = m_strXRunSerialNumber;
            addline.origin.m_XAxisDataCondition.m_strRunName = m_strXRunName;
            addline.origin.m_XAxisDataCondition.m_bBufferRead = m_bBufferRead;
            // The X axis has no associated signal, while the Y axis takes m_YAssicateSignal.
            addline.origin.m_XAxisDataCondition.InitParam(m_XSignal, null);

            addline.origin.m_YAxisDataCondition.m_strRunSerialNumber = m_strYRunSerialNumber;
            addline.origin.m_YAxisDataCondition.m_strRunName = m_strYRunName;
            addline.origin.m_YAxisDataCondition.SignalQuery = m_iSignalInfoQuery;
            addline.origin.m_YAxisDataCondition.m_bBufferRead = m_bBufferRead;
            addline.origin.m_YAxisDataCondition.InitParam(m_YSignal, m_YAssicateSignal);

            addline.origin.m_XAxisDataCondition.m_nMaxGetSerialRealDataCount = m_nGetSerialDataFromFileCount;
            addline.origin.m_YAxisDataCondition.m_nMaxGetSerialRealDataCount = m_nGetSerialDataFromFileCount;

            addline.origin.m_XAxisDataCondition.m_bFreeze = m_bFreeze;
            addline.origin.m_YAxisDataCondition.m_bFreeze = m_bFreeze;

            // Without a Y signal, the axis conditions are already filled but the display condition
            // is left unset.
            if (null == m_YSignal)
                return false;

            addline.condition.m_Scale.m_nYScaleType        = m_nScaleType;
            addline.condition.m_Scale.m_nXScaleType = m_nXScaleType;

            // A missing X signal is recorded as type 0 and data type 0.
            addline.condition.m_XSignalType = (null == m_XSignal ? 0 : m_XSignal.GetSignalType());
            addline.condition.m_YSignalType             = m_YSignal.GetSignalType();

            addline.condition.m_XDataType = (null != m_XSignal ? m_XSignal.GetDataType() : 0);
            addline.condition.m_YDataType  = m_YSignal.GetDataType();

            addline.condition.m_Cursor.m_bUserSelect = m_bUserSelectRect;
            addline.condition.m_Cursor.ChangeCursorType(m_CursorType);
            addline.condition.m_Cursor.SetDefaultCursorPos(m_nCursorLeft1, m_nCursorRight1, m_nCursorLeft2, m_nCursorRight2);
            addline.condition.m_Cursor.SetSelectCursorPos(m_nSelectLeft1, m_nSelectRight1, m_nSelectLeft2, m_nSelectRight2);

            // The coordinate range and the single range both start from the same Y min and max.
            addline.condition.m_Scale.m_dbSingleCoordMaxY = m_YSignal.GetMaxCoordValue();
            addline.condition.m_Scale.m_dbSingleCoordMinY = m_YSignal.GetMinCoordValue();

            addline.condition.m_Scale.m_dbSingleMaxY = m_YSignal.GetMaxCoordValue();
            addline.condition.m_Scale.m_dbSingleMinY = m_YSignal.GetMinCoordValue();

            addline.condition.m_nDigitsX                = m_nXDigits;
            addline.condition.m_nDigitsY                = m_nYDigits;

            //非左右位置应用模式
            CommonDefine.InitOriginCondition(addline.origin, addline.condition,
                m_YSignal, m_YSignal.GetSignalType(), m_YSignal.GetSignalType(), m_YSignal.GetSerialNumber(), false);

            // The block index and the yellow mark come from the position stored by setPositionInfo
            // or InitTimeSerialInfo.
            addline.origin.m_Position.BlockIndex = m_nIntantIndex;

            addline.origin.m_Position.YellowMarkPos     = m_YellowLine;

            // In continuous mode the window is used as stored, with ScreenTime set to end - start.
            if (null != m_YSignal && m_YSignal.IsContinueSampleMode())
            {
                addline.origin.m_Position.ScreenStartTime = m_StartTime;
                addline.origin.m_Position.ScreenTime = m_EndTime - m_StartTime;
            }
            else
            {
                // Otherwise the window is clamped to the origin's existing ScreenTime. For
                // example, with ScreenTime 10, a window of 0 to 20 becomes 0 to 10, and 5 to 12
                // becomes 5 to 10.
                if (m_EndTime - m_StartTime > addline.origin.m_Position.ScreenTime)
                {
                    m_StartTime = 0;
                    m_EndTime = addline.origin.m_Position.ScreenTime;
                }
                else if (m_EndTime > addline.origin.m_Position.ScreenTime)
                    m_EndTime = addline.origin.m_Position.ScreenTime;

                // A start at or past the limit resets to 0.
                if (m_StartTime >= addline.origin.m_Position.ScreenTime)
                    m_StartTime = 0;

                // m_StartTime and m_EndTime on the agent keep their clamped values, so later calls
                // start from them.
                addline.origin.m_Position.ScreenStartTime = m_StartTime;
                addline.origin.m_Position.ScreenTime = m_EndTime - m_StartTime;
            }

            return true;
        }
    }
}
