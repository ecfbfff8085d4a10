/*
 * Turns octave-band axis values into labels. Ordinary values are formatted as numbers. The marker
 * values -10000 and -20000 become a weighting name, and -30000 becomes SUM. The weighting name
 * comes from the condition's weight type, looked up in a table chosen by the Y signal type: sound
 * or power, vibration, or anything else. With no condition set, every value gives an empty string.
 */
using Algorithm;

namespace Display
{
    public class GetStringValue_Octave : GetStringValue
    {
        /// <summary>
        /// Supplies the Y signal type and the weight type. It must be set for any label to be
        /// produced.
        /// </summary>
        public Condition m_Condition = null;
        public override string GetValue(double dbValue, int nDigits, long pos)
        {
            string strInfo = "";
            if (m_Condition != null)
            {
                // Both markers map to the same weighting label. The exact double comparison
                // matches only when callers pass these exact constants.
                if (dbValue == -10000.0 || dbValue == -20000.0)
                {
                    int nWeightType = m_Condition.m_WeightType;
                    // Sound and power share the acoustic table. Vibration has its own mapping, in
                    // which a member can map to a different letter than in the general table; for
                    // example, W02 is shown as D.
                    if (m_Condition.m_YSignalType == (int)_SignalType.Sound || m_Condition.m_YSignalType == (int)_SignalType.Power)
                        strInfo = GetSoundOctaveWeightType(nWeightType);
                    else if (m_Condition.m_YSignalType == (int)_SignalType.Vibration)
                        strInfo = GetShakeOctaveWeightType(nWeightType);    //震动解析不同
                    else
                        strInfo = GetOctaveWeightType(nWeightType);
                }
                else if (dbValue == -30000.0)
                    strInfo = "SUM";
                else
                    strInfo = ObdeVio.ExtFun.ToStringEx(dbValue, nDigits, "f");
            }

            return strInfo;
        }

        /// <summary>
        /// This is the general table for human-vibration and acoustic weightings. Wb and any
        /// unlisted type give an empty string. On is shown as NO, and WK is shown as wk(2), which
        /// keeps it apart from Wk's wk.
        /// </summary>
        private string GetOctaveWeightType(int nWeightType)
        {
            string strWeightType = "";
            switch (nWeightType)
            {
                case (int)OctaveWeightType.Wm:      //人：根均方值法
                    strWeightType = "wm";
                    break;
                case (int)OctaveWeightType.Wc:      //水平运动及横摇
                    strWeightType = "wc";
                    break;
                case (int)OctaveWeightType.Wd:      //垂直运动及横摇
                    strWeightType = "wd";
                    break;
                case (int)OctaveWeightType.We:      //垂直及横摇振动昏厥虚脱易感性
                    strWeightType = "we";
                    break;
                case (int)OctaveWeightType.Wf:      //铅垂振动全身舒适
                    strWeightType = "wf";
                    break;
                case (int)OctaveWeightType.Wk:      //生物力学
                    strWeightType = "wk";
                    break;
                case (int)OctaveWeightType.Wb:      //铅垂振动安全和健康
                    strWeightType = "";
                    break;
                case (int)OctaveWeightType.Wj:      //垂直全身静态位于弹性平面上
                    strWeightType = "wj";
                    break;
                case (int)OctaveWeightType.On:      //无加权
                    strWeightType = "NO";
                    break;
                case (int)OctaveWeightType.A:       //A计权
                    strWeightType = "A";
                    break;
                case (int)OctaveWeightType.B:       //B计权
                    strWeightType = "B";
                    break;
                case (int)OctaveWeightType.C:       //C计权
                    strWeightType = "C";
                    break;
                case (int)OctaveWeightType.D:       //D计权
                    strWeightType = "D";
                    break;
                case (int)OctaveWeightType.WA:      //声振公度方向计权
                    strWeightType = "wa";
                    break;
                case (int)OctaveWeightType.WV:      //声振分析根方位计权
                    strWeightType = "wv";
                    break;
                case (int)OctaveWeightType.WK:      //声振分析基于ΔL计权
                    strWeightType = "wk(2)";
                    break;
                default:
                    break;
            }

            return strWeightType;

        }

        //震动解析不同
        private string GetShakeOctaveWeightType(int nWeightType)
        {
            // In the vibration table, W02 shows as D, the two SHOCK types show as K and L, and C
            // shows as C. Wm, and any type not listed, gives an empty string.
            string strWeightType = "";
            switch (nWeightType)
            {
                case (int)OctaveWeightType.Wm:      //人：根均方值法
                    break;
                case (int)OctaveWeightType.W02:     //建筑：铅垂方向
                    strWeightType = "D";
                    break;
                case (int)OctaveWeightType.SHOCK_WX_2:      //铅锤向冲击及振动计权
                    strWeightType = "K";
                    break;
                case (int)OctaveWeightType.SHOCK_WD_2:      //水平向冲击及振动计权  （国军标抛锚实验）
                    strWeightType = "L";
                    break;
                case (int)OctaveWeightType.C:       //C计权
                    strWeightType = "C";
                    break;
                default:
                    break;
            }

            return strWeightType;

        }

        /// <summary>
        /// In the acoustic table, Unweighted is labelled Z. A type outside A, B, C, D and
        /// Unweighted, such as a human-vibration weighting, gives an empty string.
        /// </summary>
        private string GetSoundOctaveWeightType(int nWeightType)
        {
            string strWeightType = "";
            switch (nWeightType)
            {
                case (int)OctaveWeightType.A:       //A计权
                    strWeightType = "A";
                    break;
                case (int)OctaveWeightType.B:       //B计权
                    strWeightType = "B";
                    break;
                case (int)OctaveWeightType.C:       //C计权
                    strWeightType = "C";
                    break;
                case (int)OctaveWeightType.Unweighted:       //Z计权（线性）
                    strWeightType = "Z";
                    break;
                case (int)OctaveWeightType.D:       //D计权
                    strWeightType = "D";
                    break;
                default:
                    break;
            }

            return strWeightType;

        }
    }
}
