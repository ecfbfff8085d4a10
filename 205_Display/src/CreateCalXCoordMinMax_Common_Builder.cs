/*
 * Chooses and configures the X-axis min/max calculator for a line. The choice is made first by the
 * condition's Y data type and then by its Y signal type. Some branches also consult the origin
 * Y-axis condition (clock mode, continuous sampling), the Bode display setting or the octave check
 * from Algorithm. Whichever calculator is chosen then receives the same common fields: scale,
 * coordinate data, condition, origin data condition and this builder's middle data.
 */
using Algorithm;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace Display
{
    /// <summary>
    /// 通用工厂，Y轴属性类型,暂不处理标题1
    /// </summary>
    public class CreateCalXCoordMinMax_Common_Builder : ICreateCalXCoordMinMax_Type_Builder
    {
        /// 创建一个目标模型
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GetCoordMinMax CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            GetCoordMinMax coordminmax = null;

            // Data type 0 picks by signal type and sampling settings, 1 by signal type alone, and
            // 2 by signal type with a special case for type 40.
            switch (condition.m_YDataType)
            {
                case 0:
                    // Signal type 143 and a non-zero clock mode both give the counter calculator;
                    // sampling mode is checked only when neither holds. For example, signal type
                    // 10 with clock mode 0 and m_bContinueSample false gives
                    // CalXCoordMinMax_TimeTrig, while m_bContinueSample true gives
                    // CalXCoordMinMax_Time.
                    if (condition.m_YSignalType == 143)
                    {
                        //计数器 计数器1，2或累计1，2 统计
                        coordminmax = new CalXCoordMinMax_Counter();
                    }
                    else if (singleline.GetOriginDataCondition().m_YAxisDataCondition.m_ClockMode != 0)
                    {
                        coordminmax = new CalXCoordMinMax_Counter();
                    }
                    else if (!singleline.GetOriginDataCondition().m_YAxisDataCondition.m_bContinueSample)
                    {
                        coordminmax = new CalXCoordMinMax_TimeTrig();
                    }
                    else
                    {
                        coordminmax = new CalXCoordMinMax_Time();
                    }
                    break;
                case 1:
                    // Listed signal types take precedence, so a listed type never reaches the
                    // octave check in the default branch.
                    switch (condition.m_YSignalType)
                    {
                        case 20:
                        case 21:
                            coordminmax = new CalXCoordMinMax_Crosscorrelation();
                            break;
                        case 34:
                            coordminmax = new CalXCoordMinMax_Analysis_SaoAmp();
                            break;
                        case 39:
                            coordminmax = new CalXCoordMinMax_Order();
                            break;
                        case 151:
                        case 152:
                        case 153:
                        case 154:
                        case 155:
                            coordminmax = new CalXCoordMinMax_SaoCustom();
                            break;
                        default:
                            // Unlisted signal types use the octave calculator when Algorithm
                            // reports an octave signal, and the general analysis calculator
                            // otherwise.
                            if (Algorithm.SIGNAL_TYPE.IsOctaveSignal(condition.m_YSignalType))
                            {
                                coordminmax = new CalXCoordMinMax_Oct();
                            }
                            else
                            {
                                coordminmax = new CalXCoordMinMax_Analysis();
                            }
                            break;
                    }
                    break;
                case 2:
                    // Signal type 40 gets the Bode model only when the condition says to show
                    // rennelia values; otherwise it uses the time model.
                    if (condition.m_YSignalType == 40)
                    {
                        if (condition.IsBodeShowRenneliaValue())
                        {
                            coordminmax = new CalXCoordMinMax_Bode();
                        }
                        else
                        {
                            coordminmax = new CalXCoordMinMax_Time();
                        }
                    }
                    else
                    {
                        // Types 180, 182 and 183 use the torque calculator; every other type here
                        // gets the time calculator, whichever way m_bVATest is set.
                        switch (condition.m_YSignalType)
                        {
                            case 180:
                            case 182:
                            case 183:
                                coordminmax = new CalXCoordMinMax_Torque();
                                break;
                            default:
                                if (MiddleData.m_bVATest)
                                {
                                    coordminmax = new CalXCoordMinMax_Time();
                                }
                                else
                                {
                                    coordminmax = new CalXCoordMinMax_Time();
                                }
                                break;
                        }
                    }
                    break;
            }

            //通用字段预设
            coordminmax.m_Scale = singleline.GetCondition().m_Scale;
            // These common fields are set after the switch, so every branch shares the same setup;
            // the condition is fetched again from the line rather than taken from the local read
            // at the top.
            coordminmax.m_LineCoordData = singleline.GetLineCoordData();
            coordminmax.m_Condition = singleline.GetCondition();
            coordminmax.m_OriginDataCondition = singleline.GetOriginDataCondition();
            coordminmax.m_MiddleData = m_MiddleData;
            return coordminmax;
        }
    }
}
