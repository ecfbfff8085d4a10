/*
 * Reconciles plot settings and coordinate data for an XY analysis display.
 * CoordDataOffer_XY_Analysis fetches X and Y arrays for one block window from two calculators and
 * trims the longer array so both have equal length, clearing the line data if anything throws.
 * MatchCondition_Base edits a shared Condition in a fixed sequence: statistics flag, spectrum
 * type, X calculation type, X axis type, Y calculation type, Y axis type. Each step keeps the
 * current setting when it is allowed for the Y data type and signal type, and otherwise resets it
 * to a default. The Common and XY subclasses override the entry point to return true without
 * making any of these edits.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Algorithm;
using ViewControl;
[assembly: AssemblyVersionAttribute("1.0.0.0")]
namespace Display
{
    public class CoordDataOffer_XY_Analysis : CoordDataOffer
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void GetCoordData()
        {
            // If any of these collaborators is unset, the method returns early and m_LineCoordData
            // keeps whatever it held before.
            if (m_LineCoordData == null || m_CalDelta == null ||
                m_OriginDataCondition == null || m_CalCoordDataY == null)
                return;
            try
            {
                // The delta is stored before either array is fetched.
                m_LineCoordData.m_dbDelta = m_CalDelta.GetDelta();
                float[] e;
                // X and Y are fetched with the same block index, start position and count, so
                // sample i of each array refers to the same point. The second out array is written
                // into e and never read.
                m_CalCoordDataX.GetBlockData(m_OriginDataCondition.m_Position.BlockIndex, (int)m_OriginDataCondition.m_Position.ScreenStartPos, (int)m_OriginDataCondition.m_Position.ScreenDataCount, out m_LineCoordData.m_aXLineCoordData, out e, false);
                m_CalCoordDataY.GetBlockData(m_OriginDataCondition.m_Position.BlockIndex, (int)m_OriginDataCondition.m_Position.ScreenStartPos, (int)m_OriginDataCondition.m_Position.ScreenDataCount, out m_LineCoordData.m_aYLineCoordData, out e, false);
                int xLength = m_LineCoordData.m_aXLineCoordData.Length;
                int yLength = m_LineCoordData.m_aYLineCoordData.Length;
                // When the lengths already match, no trimming is needed.
                if (xLength == yLength)
                    return;
                // Only the leading elements of the longer array are kept. For example, if X has
                // 100 values and Y has 120, Y is replaced by a new array holding its first 100
                // values.
                if (xLength <= yLength)
                {
                    float[] o = new float[xLength];
                    // Buffer.BlockCopy counts bytes rather than elements, so the element count is
                    // multiplied by 4, the size of a float. Copying 100 floats moves 400 bytes.
                    System.Buffer.BlockCopy(m_LineCoordData.m_aYLineCoordData, 0, o, 0, xLength * 4);
                    m_LineCoordData.m_aYLineCoordData = o;
                }
                else
                {
                    float[] g = new float[yLength];
                    System.Buffer.BlockCopy(m_LineCoordData.m_aXLineCoordData, 0, g, 0, yLength * 4);
                    m_LineCoordData.m_aXLineCoordData = g;
                }
            }
            catch (Exception)
            {
                // Any exception in the fetch or trim steps makes this clear the line data, so a
                // partly built pair of arrays is not left behind.
                m_LineCoordData.ResetData();
            }
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public CoordDataOffer_XY_Analysis()
        {
        }
    }
    public class MatchCondition_Base : IMatchCondition
    {
        /// <summary>
        /// Every match step dereferences m_Condition, so it must be assigned before MatchCondition
        /// is called.
        /// </summary>
        public Condition m_Condition = null;
        public OriginDataCondition m_OriginDataCondition = null;
        public SingleLineArea m_LineArea = null;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool MatchCondition(Command cmd)
        {
            MatchStatInfo();
            MatchSpectrum();
            MatchAxisCalTypeX();
            MatchAxisTypeX();
            MatchAxisCalTypeY();
            MatchAxisTypeY();
            return true;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MatchAxisCalTypeX()
        {
            // Data type 1 forces the fundamental-frequency X calculation. Data types 0 and 2 keep
            // the current value only if it is in the allowed set for the signal type. Any other
            // data type leaves the value unchanged.
            int dataType = m_Condition.m_YDataType;
            switch (dataType)
            {
                case 1:
                    m_Condition.m_nXCalType = CAL_TYPE_X.CAL_TYPE_X_FUND_FREQ;
                    break;
                case 0:
                case 2:
                    int signalType = m_Condition.m_YSignalType;
                    switch (signalType)
                    {
                        case 180:
                        case 182:
                        case 183:
                            // For signal types 180, 182 and 183, only the two amplitude types are
                            // allowed. For example, signal 182 with SNR selected is switched to
                            // FUND_AMPLITUDE.
                            if (m_Condition.m_nXCalType != CAL_TYPE_X.CAL_TYPE_X_FUND_AMPLITUDE &&
                                    m_Condition.m_nXCalType != CAL_TYPE_X.CAL_TYPE_X_HARM_AMPLITUDE)
                                m_Condition.m_nXCalType = CAL_TYPE_X.CAL_TYPE_X_FUND_AMPLITUDE;
                            break;
                        default:
                            // For every other signal type, SNR, fundamental amplitude, noise and
                            // THD are kept, and anything else falls back to fundamental amplitude.
                            if (m_Condition.m_nXCalType != CAL_TYPE_X.CAL_TYPE_X_SNR &&
                                    m_Condition.m_nXCalType != CAL_TYPE_X.CAL_TYPE_X_FUND_AMPLITUDE &&
                                    m_Condition.m_nXCalType != CAL_TYPE_X.CAL_TYPE_X_NOISE &&
                                    m_Condition.m_nXCalType != CAL_TYPE_X.CAL_TYPE_X_THD)
                                m_Condition.m_nXCalType = CAL_TYPE_X.CAL_TYPE_X_FUND_AMPLITUDE;
                            break;
                    }
                    break;
            }
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MatchAxisTypeX()
        {
            int dataType = m_Condition.m_YDataType;
            switch (dataType)
            {
                case 1:
                    // Under data type 1, the X axis is forced to linear only for signal 15 or an
                    // octave signal. For other signals the current axis type is left as it is.
                    if (m_Condition.m_YSignalType == 15 ||
                            Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType))
                        m_Condition.m_nXType = AXIS_X_TYPE.AXIS_XTYPE_LIN;
                    break;
                case 0:
                case 2:
                    m_Condition.m_nXType = AXIS_X_TYPE.AXIS_XTYPE_LIN;
                    break;
            }
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MatchAxisCalTypeY()
        {
            int dataType = m_Condition.m_YDataType;
            switch (dataType)
            {
                case 0:
                case 2:
                    // Under data types 0 and 2, signal 40 may keep magnitude or either integration
                    // type. Every other combination is reset to magnitude.
                    if (m_Condition.m_YSignalType == 40)
                    {
                        switch (m_Condition.m_nYCalType)
                        {
                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE:
                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_INTEG_POS:
                            case SIGNAL_CAL_TYPE.CAL_TYPE_Y_INTEG_NEG:
                                return;
                        }
                    }
                    m_Condition.m_nYCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE;
                    break;
                case 1:
                    // Data type 1 accepts these six Y calculations as they are, and any other
                    // value is reset to magnitude. Data types other than 0, 1 and 2 are not
                    // touched at all.
                    switch (m_Condition.m_nYCalType)
                    {
                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE:
                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_SPECTRUM:
                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE:
                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_INTEG_POS:
                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_INTEG_NEG:
                        case SIGNAL_CAL_TYPE.CAL_TYPE_Y_FIR_MAG:
                            return;
                    }
                    m_Condition.m_nYCalType = SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE;
                    break;
            }
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MatchAxisTypeY()
        {
            int dataType = m_Condition.m_YDataType;
            switch (dataType)
            {
                // Data types 0 and 2 always get a linear Y axis, and unrecognised data types keep
                // theirs. Only data type 1 goes on to the checks below.
                case 0:
                case 2:
                    m_Condition.m_nYType = AXIS_Y_TYPE.AXIS_YTYPE_LIN;
                    return;
                case 1:
                    break;
                default:
                    return;
            }
            // Linear and phase axes are kept. IQ is checked further against the signal type, and
            // any other axis type becomes linear.
            switch (m_Condition.m_nYType)
            {
                case AXIS_Y_TYPE.AXIS_YTYPE_LIN:
                case AXIS_Y_TYPE.AXIS_YTYPE_PHASE:
                    return;
                case AXIS_Y_TYPE.AXIS_YTYPE_IQ:
                    break;
                default:
                    m_Condition.m_nYType = AXIS_Y_TYPE.AXIS_YTYPE_LIN;
                    return;
            }
            // An IQ axis survives only for these listed signal types or for an octave signal. For
            // example, IQ with signal 11 stays IQ, while IQ with an unlisted, non-octave signal
            // becomes linear.
            switch (m_Condition.m_YSignalType)
            {
                case 11:
                case 12:
                case 26:
                case 34:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:
                case 62:
                case 75:
                case 76:
                case 135:
                case 156:
                case 176:
                case 184:
                    return;
            }
            if (!Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType))
                m_Condition.m_nYType = AXIS_Y_TYPE.AXIS_YTYPE_LIN;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MatchSpectrum()
        {
            int dataType = m_Condition.m_YDataType;
            switch (dataType)
            {
                case 0:
                case 2:
                    m_Condition.m_SpectrumType = SPECTRUM_TYPE.SPECTRUM_TYPE_NONE;
                    return;
                case 1:
                    break;
                default:
                    return;
            }
            // A spectrum type is only kept for signals 11 and 12 under data type 1. Every other
            // signal has its spectrum type cleared to NONE.
            if (m_Condition.m_YSignalType != 11 && m_Condition.m_YSignalType != 12)
            {
                m_Condition.m_SpectrumType = SPECTRUM_TYPE.SPECTRUM_TYPE_NONE;
                return;
            }
            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType))
                return;
            // The listed spectrum types are kept, and any other value is cleared to NONE.
            switch (m_Condition.m_SpectrumType)
            {
                case SPECTRUM_TYPE.SPECTRUM_TYPE_NONE:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_MAG:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_MAG_DB:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_PHASE_RAD:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_PHASE_DEG:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_REAL:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_IMAG:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_APPROX_POWER:
                case SPECTRUM_TYPE.SPECTRUM_TYPE_MAX:
                    return;
            }
            m_Condition.m_SpectrumType = SPECTRUM_TYPE.SPECTRUM_TYPE_NONE;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void MatchCursorType()
        {
            // This applies only to octave signals: it ensures the cursor is single or double,
            // switching any other cursor type to single.
            if (!Algorithm.SIGNAL_TYPE.IsOctaveSignal(m_Condition.m_YSignalType))
                return;
            CURSOR_TYPE cursorType = m_Condition.m_Cursor.GetCursorType();
            if (cursorType == CURSOR_TYPE.CURSOR_TYPE_DOUBLE || cursorType == CURSOR_TYPE.CURSOR_TYPE_SINGLE)
                return;
            m_Condition.m_Cursor.ChangeCursorType(CURSOR_TYPE.CURSOR_TYPE_SINGLE);
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void MatchStatInfo()
        {
            m_Condition.m_bStat = true;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MatchCondition_Base()
        {
        }
    }
    /// <summary>
    /// Its override returns true without calling the base, so none of the Condition adjustments run
    /// for this matcher. m_MiddleData is not read in this class.
    /// </summary>
    public class MatchCondition_Common : MatchCondition_Base
    {
        public MiddleData m_MiddleData = null;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool MatchCondition(Command cmd)
        {
            return true;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MatchCondition_Common()
        {
        }
    }
    /// <summary>
    /// Like MatchCondition_Common, it reports a match without running any of the base class's
    /// Condition adjustments.
    /// </summary>
    public class MatchCondition_XY : MatchCondition_Base
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override bool MatchCondition(Command cmd)
        {
            return true;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public MatchCondition_XY()
        {
        }
    }
}
