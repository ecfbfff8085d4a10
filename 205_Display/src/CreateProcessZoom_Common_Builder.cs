/*
 * Chooses the zoom processor for one line from its Y data type, then by clock mode, continuous
 * sampling, signal type or MiddleData.m_bVATest. Triggered processors also get the builder's
 * middle data, and the torque processor gets the line's condition. Every processor finally
 * receives the result of GetCalXPels and the origin-data condition.
 */
namespace Display
{
    public class CreateProcessZoom_Common_Builder : ICreateProcessZoom_Builder
    {
        public override ProcessZoom CreateModel(BaseLineController singleline)
        {
            Condition o = singleline.GetCondition();
            ProcessZoom g = null;
            // nYSignalType is only assigned and read inside cases 1 and 2.
            int nYSignalType; 
            int nYDataType = o.m_YDataType;
            switch (nYDataType)
            {
                case 0:
                    int nClockMode = singleline.GetOriginDataCondition().m_YAxisDataCondition.m_ClockMode;
                    // Type 0 with clock mode 0 picks the continuous or triggered processor by
                    // sampling; any non-zero clock mode uses the clock processor whatever the
                    // sampling.
                    if (nClockMode == 0)
                    {
                        if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                        {
                            g = new ProcessZoom_Continue();
                        }
                        else
                        {
                            ProcessZoom_Trig q = new ProcessZoom_Trig();
                            q.m_MiddleData = m_MiddleData;
                            g = q;
                        }
                    }
                    else
                    {
                        g = new ProcessZoom_Clock();
                    }
                    break;
                case 1:
                    nYSignalType = o.m_YSignalType;
                    // Type 1 decides only by signal type: 20 and 21 get the cross processor, 22,
                    // 23, 24 and 173 the continuous one, and all others the analysis one.
                    if (nYSignalType == 20 || nYSignalType == 21)
                    {
                        g = new ProcessZoom_Cross();
                    }
                    else if (nYSignalType == 22 ||
                        nYSignalType == 23 ||
                        nYSignalType == 24 ||
                        nYSignalType == 173)
                    {
                        g = new ProcessZoom_Continue();
                    }
                    else
                    {
                        g = new ProcessZoom_Analysis();
                    }
                    break;
                case 2:
                    nYSignalType = o.m_YSignalType;
                    // Signal types 180, 182 and 183 get the torque processor and leave the switch
                    // at once, skipping the sampling check below.
                    if (nYSignalType == 180 ||
                        nYSignalType == 182 ||
                        nYSignalType == 183)
                    {
                        ProcessZoom_Continue_Torque r = new ProcessZoom_Continue_Torque();
                        r.m_Condition = o;
                        g = r;
                        break;
                    }
                    // With continuous sampling, the VA processor is used when MiddleData.m_bVATest
                    // is true and the plain continuous one otherwise; without it, the triggered
                    // processor is used.
                    if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                    {  
                        if (MiddleData.m_bVATest == true)
                        {
                            g = new ProcessZoom_Continue_VA();
                        }
                        else
                        {
                            g = new ProcessZoom_Continue();
                        }
                    }
                    else
                    {
                        ProcessZoom_Trig s = new ProcessZoom_Trig();
                        s.m_MiddleData = m_MiddleData;
                        g = s;
                    }
                    break;
                default:
                    // Unknown data types default to the continuous processor, so g is never null
                    // when the shared fields are set.
                    g = new ProcessZoom_Continue();
                    break;
            }

            g.m_CalXPels = singleline.GetCalXPels();
            g.m_OriginDataCondition = singleline.GetOriginDataCondition();
            return g;
        }
    }

}
