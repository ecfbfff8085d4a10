
/*
 * Picks and sets up the Y-axis coordinate calculator for one line. CreateModel reads the line
 * controller's Condition and chooses a CalYCoordData subtype, first by m_YDataType and then by
 * m_YSignalType. For some signal kinds it also hands the calculator the condition or a spectrum
 * reader. It then attaches a ManageCoordData-family transform, chosen from the signal type and the
 * Y axis type, and copies in the builder's chat and the line's coordinate data and position.
 * CreateSpectrumGetActor serves only the spectrum group of the analysis branch.
 */
namespace Display
{
    public class CreateCalCoordData_YCommon_Builder : ICreateCalCoordData_YType_Builder
    {
        public override CalCoordData CreateModel(BaseLineController singleline)
        {
            Condition g = singleline.GetCondition();
            CalYCoordData o = null;

            // m_YDataType picks the family: 0 gives the time calculator, 1 the analysis family
            // (split further by signal type), and 2 the statistic family.
            switch (g.m_YDataType)
            {
                case 0:
                    {
                        o = new CalYCoordData_Time();
                    }
                    break;

                case 1:
                    {
                        // Signal type codes are grouped so that each group shares one calculator
                        // class; any code not listed here gets the plain CalYCoordDataAnalysis.
                        switch (g.m_YSignalType)
                        {
                            case 11:
                            case 12:
                            case 176:
                                {
                                    // Only the FFT, order-resampling, Bode, statistic-Bode and
                                    // torque calculators receive a condition in this method; the
                                    // other calculator classes are built without one.
                                    CalYCoordData_FFT fft = new CalYCoordData_FFT();
                                    fft.m_Condition = singleline.GetCondition();
                                    o = fft;
                                }
                                break;

                            case 15:
                            case 60:
                            case 61:
                                {
                                    o = new CalYCoordDataDensity();
                                }
                                break;

                            case 34:
                            case 151:
                            case 152:
                            case 153:
                            case 154:
                            case 155:
                                {
                                    o = new CalYCoordDataAnalysis_SaoAMP();
                                }
                                break;

                            case 38:
                                {
                                    CalOrderResamplingData_Y merge = new CalOrderResamplingData_Y();
                                    merge.m_Condition = g;
                                    o = merge;
                                }
                                break;

                            case 26:
                            case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT:
                            case 156:
                                {
                                    // This group alone gets a spectrum reader, which decides which
                                    // component of the spectrum the analysis calculator reads.
                                    CalYCoordDataAnalysis merge = new CalYCoordDataAnalysis();
                                    GetCoord_Spectrum v = CreateSpectrumGetActor(singleline);
                                    merge.m_GetCoordSpectrum = v;
                                    o = merge;
                                }
                                break;

                            default:
                                {
                                    // The default analysis calculator gets no spectrum reader,
                                    // unlike the 26 / order-FFT / 156 group.
                                    o = new CalYCoordDataAnalysis();
                                }
                                break;
                        }
                    }
                    break;

                case 2:
                    {
                        int s = g.m_YSignalType;
                        switch (s)
                        {
                            // Rennelia values use the Bode calculator when the condition shows them
                            // in the Bode view, and the statistic form otherwise.
                            case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_BODE:
                                {
                                    if (g.IsBodeShowRenneliaValue())
                                    {
                                        CalYBodeData bode = new CalYBodeData();
                                        bode.m_Condition = singleline.GetCondition();
                                        o = bode;
                                    }
                                    else
                                    {
                                        CalYBodeData_Stat stat = new CalYBodeData_Stat();
                                        stat.m_Condition = singleline.GetCondition();
                                        o = stat;
                                    }
                                }
                                break;

                            case 180:
                            case 182:
                            case 183:
                                {
                                    // Torque codes 180, 182 and 183 get CalTorqueInstant, with the
                                    // condition set through the initializer.
                                    o = new CalTorqueInstant()
                                    {
                                        m_Condition = g
                                    };
                                }
                                break;

                            default:
                                {
                                    // MiddleData.m_bVATest chooses the VA statistic calculator for
                                    // every statistic signal type not matched above.
                                    if (MiddleData.m_bVATest)
                                    {
                                        o = new CalYCoordData_Stat_VA();
                                    }
                                    else
                                    {
                                        o = new CalYCoordData_Stat();
                                    }
                                }
                                break;
                        }
                    }
                    break;

                default:
                    break;
            }

            // Every calculator, whatever branch built it, gets the Y-axis part of the line's
            // origin data condition.
            o.m_AxisDataCondition = singleline.GetOriginDataCondition().m_YAxisDataCondition;

            // Signal type 100 is tested first, so it keeps the plain ManageCoordData even on a dB
            // axis. For example, type 100 with AXIS_YTYPE_DB takes this branch, not the dB
            // transform.
            if (g.m_YSignalType == 100)
            {
                o.m_TransDb = new ManageCoordData()
                {
                    m_Condition = singleline.GetCondition(),
                    m_MiddleData = this.m_MiddleData
                };
            }
            else if (g.m_nYType == AXIS_Y_TYPE.AXIS_YTYPE_DB)
            {
                // On a dB axis, inertance signals get their own dB transform and all other signal
                // types get ManageCoordData_Db.
                if (g.m_YSignalType == Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_INERTANCE)
                {
                    o.m_TransDb = new ManageCoordData_Db_Inert()
                    {
                        m_Condition = singleline.GetCondition(),
                        m_MiddleData = this.m_MiddleData
                    };
                }
                else
                {
                    o.m_TransDb = new ManageCoordData_Db()
                    {
                        m_Condition = singleline.GetCondition(),
                        m_MiddleData = this.m_MiddleData
                    };
                }
            }
            else
            {
                // Non-dB axes, apart from type 100 handled above, get the plain transform with the
                // same condition and middle data.
                o.m_TransDb = new ManageCoordData()
                {
                    m_Condition = singleline.GetCondition(),
                    m_MiddleData = this.m_MiddleData
                };
            }

            // The builder's chat, and the line's coordinate data and origin position, finish the
            // calculator before it is returned.
            o.m_Chat = this.m_Chat;
            o.m_LineCoordData = singleline.GetLineCoordData();
            o.m_Position = singleline.GetOriginDataCondition().m_Position;
            return o;

        }

        /// <summary>
        /// Maps the condition's Y calculation type to a spectrum reader: magnitude, real, imaginary
        /// or phase. Any other m_nYCalType value returns null.
        /// </summary>
        private GetCoord_Spectrum CreateSpectrumGetActor(BaseLineController pLineController)
        {
            Condition g = pLineController.GetCondition();
            GetCoord_Spectrum o = null;

            switch (g.m_nYCalType)
            {
                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_MAGNITUDE:
                    o = new GetCoord_Spectrum_Mag();
                    break;

                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_REAL:
                    o = new GetCoord_Spectrum_Real();
                    break;

                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_IMAGINARY:
                    o = new GetCoord_Spectrum_Img();
                    break;

                case SIGNAL_CAL_TYPE.CAL_TYPE_Y_PHASE:
                    {
                        // For phase, order-FFT signals get the order-phase reader and every other
                        // signal type gets the ordinary phase reader.
                        switch (g.m_YSignalType)
                        {
                            case Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_ORDER_FFT:
                                o = new GetCoord_Spectrum_Order_Phase();
                                break;
                            default:
                                o = new GetCoord_Spectrum_Phase();
                                break;
                        }
                    }
                    break;
            }

            return o;
        }
    }
}
