/*
 * Base builder for cursor-value models that also picks the formatter used to turn a line's X and Y
 * values into display strings. Callers hand it the shared line list and a MiddleData instance
 * through the two setters, and subclasses override CreateModel and call the two protected
 * factories. Both factories first check the static MiddleData.m_bVATest flag, which overrides all
 * other settings, then choose a formatter from numeric codes in the line's conditions and attach
 * the state that formatter reads.
 */
using System.Collections.Generic;
namespace Display
{
    public class ICreateGetCursorValue_Type_Builder
    {
        /// <summary>
        /// Holds the caller's list reference, so later changes to that list are seen here.
        /// </summary>
        protected List<BaseLineController> m_vecLine;
        public MiddleData m_MiddleData = null;
        /// <summary>
        /// The base returns null, so only a subclass override yields a usable model.
        /// </summary>
        public virtual GetCursorValue CreateModel(BaseLineController singleline)
        {
            
            return null;
        }
        public void SetLineContain(List<BaseLineController> ListLine)
        {
            m_vecLine = ListLine;
        }

        public void SetMiddleData(MiddleData MiddleData)
        {
            m_MiddleData = MiddleData;
        }

        /// <summary>
        /// Chooses the Y formatter from the Y axis measure type of the origin data condition,
        /// falling back to GetStringValue_Self for any code not handled below.
        /// </summary>
        protected GetStringValue CreateGetYStringValue(BaseLineController LineController)
        {
            GetStringValue_NTPTime clGetStringValueYNTPTime;
            GetStringValue_VA getStringValue_VA;

            GetStringValue GetStringValue = null;
            
            int nMasureType = 0;
            // This is the static flag on the MiddleData type, not the m_MiddleData instance; when
            // set, the measure type is never read.
            if (MiddleData.m_bVATest)
            {
                getStringValue_VA = new GetStringValue_VA();
                getStringValue_VA.m_Condition = LineController.GetOriginDataCondition().m_YAxisDataCondition;
                GetStringValue = getStringValue_VA;
                return GetStringValue;
            }
            
            nMasureType = LineController.GetOriginDataCondition().m_YAxisDataCondition.m_nMeasureType;

            switch (nMasureType)
            {
                case 56://NTP时间
                    clGetStringValueYNTPTime = new GetStringValue_NTPTime();
                    GetStringValue = clGetStringValueYNTPTime;
                    break;
                // Codes 56 and 57 both give the NTP time formatter.
                case 57://NTP时间
                    clGetStringValueYNTPTime = new GetStringValue_NTPTime();
                    GetStringValue = clGetStringValueYNTPTime;
                    break;
                case 58://NTP微妙时间
                    GetStringValue_NTPMicroTime clGetStringValueYNTPMicroTime = new GetStringValue_NTPMicroTime();
                    GetStringValue = clGetStringValueYNTPMicroTime;
                    break;

                // Code 59 shares the microsecond formatter with code 58.
                case 59://GPS时间
                    GetStringValue = new GetStringValue_NTPMicroTime();
                    break;
            }

            // Reached for every measure type other than 56 to 59, for example 0 gives
            // GetStringValue_Self.
            if(GetStringValue == null)
            {
                GetStringValue_Self getStringValue_Self = new GetStringValue_Self();
                GetStringValue = getStringValue_Self;
            }
            return GetStringValue;
        }

        /// <summary>
        /// Chooses the X formatter from m_YDataType of the current condition; only 0, 1 and 2 are
        /// handled, so any other value, such as 3, returns null.
        /// </summary>
        protected GetStringValue CreateGetXStringValue(BaseLineController LineController)
        {

            Condition condition = LineController.GetCondition();
            GetStringValue GetStringValue = null;
            // Under the VA test flag the common VA formatter is returned without reading the
            // condition's type codes.
            if (MiddleData.m_bVATest)
            {
                GetStringValue = new GetStringValue_VACommon();
                return GetStringValue;
            }

            //行列相关设置
            int nRanks = condition.m_YDataType;

            switch (nRanks)
            {
                // Type 1 dispatches on the Y signal type, and several branches take live
                // references to the line's coordinate data or condition.
                case 1:
                    int nYSignalType = condition.m_YSignalType;

                    switch (nYSignalType)
                    {
                        case 39:
                            GetStringValue = new GetStringValue_Order();
                            break;
                        // Codes 15, 60 and 61 share the density formatter, which needs the line's
                        // coordinate data and scale.
                        case 15:
                        case 60:
                        case 61:
                            GetStringValue_Density clGetStringValueDensity_X = new GetStringValue_Density();
                            clGetStringValueDensity_X.m_LineCoordData = LineController.GetLineCoordData();
                            clGetStringValueDensity_X.m_Scale = LineController.GetCondition().m_Scale;
                            GetStringValue = clGetStringValueDensity_X;
                            break;
                        case 38:
                            // The cycle formatter is the one type 1 branch that reads
                            // m_MiddleData, so SetMiddleData should run before this factory.
                            GetStringValue_Cyc clGetStringValue_Cyc = new GetStringValue_Cyc();
                            clGetStringValue_Cyc.m_Condition = LineController.GetCondition();
                            clGetStringValue_Cyc.m_LineData = LineController.GetLineCoordData();
                            clGetStringValue_Cyc.m_MiddleData = m_MiddleData;
                            GetStringValue = clGetStringValue_Cyc;
                            break;
                        default:
                            // Signal types outside the explicit codes use the octave formatter
                            // when the signal helper reports an octave signal, otherwise the
                            // common one.
                            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(condition.m_YSignalType))
                            {
                                GetStringValue_Octave octave = new GetStringValue_Octave();
                                octave.m_Condition = LineController.GetCondition();
                                GetStringValue = octave;
                            }
                            else
                            {
                                GetStringValue = new GetStringValue_Common();
                            }
                            break;
                    }
                    break;
                case 0:
                case 2:
                    // A type 40 signal that shows rennelia values on a Bode plot skips the time-based
                    // X formats.
                    if (condition.m_YSignalType == 40 && condition.IsBodeShowRenneliaValue())
                    {
                        GetStringValue = new GetStringValue_Common();
                        break;
                    }

                    // Computer, absolute and GPS time calculation types all use absolute cursor
                    // formatting; relative time has its own formatter and any other type falls to
                    // the common one.
                    if (LineController.GetCondition().m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_COMPUTER
                        || LineController.GetCondition().m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE
                        || LineController.GetCondition().m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS)
                    {
                        // A non-continuous sample takes the trigger variant, which also gets
                        // m_MiddleData; a continuous sample gets the current condition instead.
                        if (LineController.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample == false)
                        {
                            GetStringValue_Absolute_Cursor_Trig absolute_Cursor_Trig = new GetStringValue_Absolute_Cursor_Trig();
                            GetStringValue = absolute_Cursor_Trig;
                            absolute_Cursor_Trig.SetOriginDataCondition(LineController.GetOriginDataCondition());
                            absolute_Cursor_Trig.m_MiddleData = m_MiddleData;
                        }
                        else
                        {
                            GetStringValue_Absolute_Cursor absolute_Cursor = new GetStringValue_Absolute_Cursor();
                            GetStringValue = absolute_Cursor;
                            absolute_Cursor.SetOriginDataCondition(LineController.GetOriginDataCondition());
                            absolute_Cursor.SetCondition(LineController.GetCondition());
                        }
                    }
                    else if (LineController.GetCondition().m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY)
                    {
                        GetStringValue_Cursor_Relatively getStringValue_Cursor_Relatively = new GetStringValue_Cursor_Relatively();
                        getStringValue_Cursor_Relatively.SetCondition(LineController.GetCondition());
                        GetStringValue = getStringValue_Cursor_Relatively;
                    }
                    else
                    {
                        GetStringValue = new GetStringValue_Common();
                    }
                    break;
            }
         
            // Can be null when m_YDataType matched no case, so callers must handle a missing
            // formatter.
            return GetStringValue;
        }

    }
}
