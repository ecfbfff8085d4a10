
/*
 * Builds the Y-axis coordinate calculator for a line on a polar display. The Y data type and
 * signal type in the line's Condition pick a CalYCoordData subclass. The result is then given the
 * line's Y axis data condition, a coordinate manager chosen by the Y axis type, the line's
 * position and the line's coordinate data. For transfer signals, a spectrum getter chosen by the Y
 * calculation type is also attached.
 */
namespace Display
{
    public class CreateCalCoordData_YPolar_Builder : ICreateCalCoordData_YType_Builder
    {

        public override CalCoordData CreateModel(BaseLineController singleline)
        {
            Condition pCondition = singleline.GetCondition();
            CalYCoordData calCoord = null;
            // Only data types 0, 1 and 2 assign calCoord, and every statement after this switch
            // dereferences it, so the Condition must carry one of these values.
            switch (pCondition.m_YDataType)
            {
                case 0:
                    calCoord = new CalYCoordData_Time();
                    break;

                case 1:
                    // Data type 1 branches again on the signal type; any signal type not listed
                    // falls through to the plain analysis calculator.
                    switch (pCondition.m_YSignalType)
                    {
                        case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_DENSITY:
                            calCoord = new CalYCoordDataDensity();
                            break;

                        case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TRANSFER:
                            {
                                CalYCoordDataAnalysis calReal;
                                calReal = new CalYCoordDataAnalysis();
                                // Only transfer signals get a spectrum getter, which
                                // CreateSpectrumGetActor picks from the Y calculation type.
                                GetCoord_Spectrum getCoord = CreateSpectrumGetActor(singleline);
                                calReal.m_GetCoordSpectrum = getCoord;
                                calCoord = calReal;
                                break;
                            }

                        case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_SAOAMP:
                            calCoord = new CalYCoordDataAnalysis_SaoAMP();
                            break;

                        case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_FULLCYCLE_TIME:
                            {
                                CalOrderResamplingData_Y calSpectrumA;
                                calSpectrumA = new CalOrderResamplingData_Y();
                                // In data type 1, the full-cycle time calculator is the only one
                                // that receives the Condition.
                                calSpectrumA.m_Condition = pCondition;
                                calCoord = calSpectrumA;
                                break;
                            }

                        default:
                            calCoord = new CalYCoordDataAnalysis();
                            break;
                    }
                    break;

                case 2:
                    // Both branches build the same Bode polar calculator; only a Bode signal type
                    // also gets the line's Condition.
                    if (pCondition.m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_BODE)
                    {
                        CalPolarCoordBodeData_Y calPolar = new CalPolarCoordBodeData_Y();
                        calPolar.m_Condition = singleline.GetCondition();
                        calCoord = calPolar;
                    }
                    else
                    {
                        calCoord = new CalPolarCoordBodeData_Y();
                    }
                    break;
            }
            calCoord.m_AxisDataCondition = singleline.GetOriginDataCondition().m_YAxisDataCondition;

            ManageCoordData m_TransDb;
            // A dB Y axis gets ManageCoordData_Db; every other Y axis type gets the base
            // ManageCoordData.
            if (pCondition.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB)
            {
                m_TransDb = new ManageCoordData_Db();
            }
            else
            {
                m_TransDb = new ManageCoordData();
            }
            m_TransDb.m_Condition = singleline.GetCondition();
            // The manager gets this builder's m_MiddleData as it stands when CreateModel runs.
            m_TransDb.m_MiddleData = m_MiddleData;
            calCoord.m_TransDb = m_TransDb;//坐标转化

            calCoord.m_Position = singleline.GetOriginDataCondition().m_Position;
            calCoord.m_LineCoordData = singleline.GetLineCoordData();
            return calCoord;
        }


        /// <summary>
        /// Maps the Y calculation type to a spectrum coordinate getter. Magnitude and any unlisted
        /// type both yield GetCoord_Spectrum_Mag, so the result is never null.
        /// </summary>
        private GetCoord_Spectrum CreateSpectrumGetActor(BaseLineController pLineController)
        {
            Condition pCondition = pLineController.GetCondition();
            GetCoord_Spectrum actor = null;


            switch (pCondition.m_nYCalType)
            {
                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_REAL:
                    actor = new GetCoord_Spectrum_Real();
                    break;
                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_IMAGINARY:
                    actor = new GetCoord_Spectrum_Img();
                    break;
                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE:
                    actor = new GetCoord_Spectrum_Phase();
                    break;
                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE:
                default:
                    actor = new GetCoord_Spectrum_Mag();
                    break;
            }
            return actor;
        }
    }

}
