/*
 * Builds the line description that a display uses to plot the FFT of the agent's source signal.
 * GetLineCondition fills the display condition (dB Y scale, X scale, cursor, digits) and the X-
 * and Y-axis data origins from the agent's query, run, buffer and freeze state. It then hands both
 * to CommonDefine.InitOriginCondition with the FFT and source signal types.
 */
using System.Windows.Forms;
using Display;
using Algorithm;
using ObdeVio;
using ZalneBex;
using ExportData;

namespace Display
{
    class FFTAlgorithmAgent : BaseAgent
    {
        public Signal m_SourceSignal;

        /// <summary>
        /// Returns false when there is no source signal or no signal query; addline is still a new,
        /// empty object in that case, so callers get a non-null value.
        /// </summary>
        public override bool GetLineCondition(out AddLineInfo addline)
        {
            addline = new AddLineInfo();
            if (m_SourceSignal == null || this.m_iSignalInfoQuery == null)
            {
                return false;
            }
            addline.condition.m_Scale.m_nYScaleType = SCALE_TYPE.EMD;                             //FFT窗口题目和坐标都设为dB   
            addline.condition.m_Scale.m_nXScaleType = this.m_nXScaleType;           //FFTX轴从键盘修改   
            addline.condition.m_YSignalType = Algorithm.SignalType.FFT;
            addline.condition.m_YDataType = 1;
            addline.condition.m_Cursor.ChangeCursorType(this.m_CursorType);
            addline.origin.m_XAxisDataCondition.SignalQuery = this.m_iSignalInfoQuery;
            addline.origin.m_XAxisDataCondition.m_bBufferRead = this.m_bBufferRead;
            addline.origin.m_XAxisDataCondition.m_bFreeze = m_bFreeze;
            addline.origin.m_YAxisDataCondition.m_strRunSerialNumber = this.m_strYRunSerialNumber;   
            addline.origin.m_YAxisDataCondition.m_strRunName = this.m_strYRunName;   

            // The Y axis is tied to the source signal's serial number and type, while the plotted
            // type is fixed to FFT; the X axis shares the same query, buffer-read and freeze
            // settings.
            addline.origin.m_YAxisDataCondition.m_strSourceSignalSerialNumber = m_SourceSignal.GetSerialNumber();
            addline.origin.m_YAxisDataCondition.m_nSourceSignalType = m_SourceSignal.GetSignalType();
            addline.origin.m_YAxisDataCondition.m_nSignalType = Algorithm.SignalType.FFT;
            addline.origin.m_YAxisDataCondition.SignalQuery = this.m_iSignalInfoQuery;
            addline.origin.m_YAxisDataCondition.m_bBufferRead = this.m_bBufferRead; 

            addline.origin.m_YAxisDataCondition.InitQueryParam(this.m_iSignalInfoQuery, m_SourceSignal.GetSignalType(), m_SourceSignal.GetSerialNumber());
            addline.origin.m_YAxisDataCondition.m_bFreeze = m_bFreeze;
            addline.m_Custom = this.m_UseLineCustom;
            addline.condition.m_nDigitsX = this.m_nXDigits;
            addline.condition.m_nDigitsY = this.m_nYDigits;
            // Runs after every field above is set, so it receives the filled-in origin and
            // condition along with the FFT type and the source signal's type and serial number.
            CommonDefine.InitOriginCondition(addline.origin,addline.condition,  m_iSignalInfoQuery, Algorithm.SignalType.FFT, m_SourceSignal.GetSignalType(), m_SourceSignal.GetSerialNumber(), false);
            return true;
        }
    }
}
