using Model;

namespace Display
{
    public class CreateCalCoordData_YPolar_Builder : ICreateCalCoordData_YType_Builder
    {

        /// <summary>
        /// Picks the Y converter from the condition's data type, then sub-type. If m_YDataType
        /// matches none of the three cases, calCoord stays null and the assignment after the switch
        /// throws.
        /// </summary>
        public override CalCoordData CreateModel(BaseLineController singleline)
        {
            Condition pCondition = singleline.GetCondition();
            CalYCoordData calCoord = null;
            switch (pCondition.m_YDataType)
            {
                case (int)Y_DATA_TYPE.YDATA_TIME:
                    calCoord = new CalYCoordData_Time();
                    break;

                case (int)Y_DATA_TYPE.YDATA_ANALYSIS:
                    switch (pCondition.m_YSignalType)
                    {
                        // Density, SAO amplitude and the default analysis branch get a bare
                        // converter with no spectrum actor or condition attached.
                        case (int)Y_PLOT.YDC_DENSITY_PLOT:
                            calCoord = new CalYCoordDataDensity();
                            break;

                        // Only the real plot gets a spectrum reader, chosen by the calculation
                        // type (real, imaginary, phase or magnitude).
                        case (int)Y_PLOT.YDC_REAL_PLOT:
                            {
                                CalYCoordDataAnalysis calReal;
                                calReal = new CalYCoordDataAnalysis();
                                GetCoord_Spectrum getCoord = CreateSpectrumGetActor(singleline);
                                calReal.m_GetCoordSpectrum = getCoord;
                                calCoord = calReal;
                                break;
                            }

                        case (int)Y_PLOT.YDC_SAO_AMP_PLOT:
                            calCoord = new CalYCoordDataAnalysis_SaoAMP();
                            break;

                        // The resampling converter keeps the condition so it can read the order
                        // settings itself.
                        case (int)Y_PLOT.YDC_REAL_ARR_PLOT:
                            {
                                CalOrderResamplingData_Y calSpectrumA;
                                calSpectrumA = new CalOrderResamplingData_Y();
                                calSpectrumA.m_Condition = pCondition;
                                calCoord = calSpectrumA;
                                break;
                            }

                        default:
                            calCoord = new CalYCoordDataAnalysis();
                            break;
                    }
                    break;

                // Both branches build the same polar type; only the polar plot receives the
                // condition.
                case (int)Y_DATA_TYPE.YDATA_POLAR:
                    if (pCondition.m_YSignalType == (int)Y_PLOT.YDC_POLAR_PLOT)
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
            // Shared setup for every converter type, so each branch above only has to build the
            // object.
            calCoord.m_AxisDataCondition = singleline.GetOriginDataCondition().m_YAxisDataCondition;

            ManageCoordData m_TransDb;
            // dB axes take the dB-aware transform; every other axis type uses the linear one.
            if (pCondition.m_nYType == AXIS_Y_TYPE.AXIS_Y_DB)
            {
                m_TransDb = new ManageCoordData_Db();
            }
            else
            {
                m_TransDb = new ManageCoordData();
            }
            m_TransDb.m_Condition = singleline.GetCondition();
            m_TransDb.m_MiddleData = m_MiddleData;
            calCoord.m_TransDb = m_TransDb;//坐标转化

            calCoord.m_Position = singleline.GetOriginDataCondition().m_Position;
            calCoord.m_LineCoordData = singleline.GetLineCoordData();
            return calCoord;
        }


        /// <summary>
        /// Magnitude is both its own case and the fallback, so an unlisted calculation type still
        /// yields a reader.
        /// </summary>
        private GetCoord_Spectrum CreateSpectrumGetActor(BaseLineController pLineController)
        {
            Condition pCondition = pLineController.GetCondition();
            GetCoord_Spectrum actor = null;


            switch (pCondition.m_nYCalType)
            {
                case SIGNAL_CAL_TYPE.DIS_REAL:
                    actor = new GetCoord_Spectrum_Real();
                    break;
                case SIGNAL_CAL_TYPE.DIS_IMG:
                    actor = new GetCoord_Spectrum_Img();
                    break;
                case SIGNAL_CAL_TYPE.DIS_PHASE:
                    actor = new GetCoord_Spectrum_Phase();
                    break;
                case SIGNAL_CAL_TYPE.DIS_MAG:
                default:
                    actor = new GetCoord_Spectrum_Mag();
                    break;
            }
            return actor;
        }
    }

}
