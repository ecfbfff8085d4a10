/*
 * Holds the values a report shows, such as test details, PCB thickness, force and displacement
 * extremes and per-group strain data, and derives summary numbers from them. Measured values are
 * stored as strings and parsed to double when combined. The force/displacement method picks the
 * overall max and min with their times. The strain methods scan the group list, skipping null
 * groups and groups with empty values. They return overall extremes, per-group lists, or PCB
 * values computed from the largest thickness and a group's strain difference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;

namespace CommonReport
{
    using System.Collections.Generic;
    /// <summary>
    /// 报表参数属性类。
    /// </summary>
    public class ReportInfo
    {
        public string TestDate;
        public float m_PcbThickness;
        public float m_StrainValue;
        public string SampleRate;
        public string TotalDataCount;
        public string TotalTime;
        public string DataLength;
        public string m_InstrumentName;
        public string PassOrFail;
        public int m_ExistGroupCount;

        /// <summary>
        /// 力与位移的最大最小值
        /// </summary>
        public System.Collections.Generic.List<MaxAndMin> lstLiInfo = new System.Collections.Generic.List<MaxAndMin>();
        /// <summary>
        /// Same form as the force list above, holding displacement extremes.
        /// </summary>
        public System.Collections.Generic.List<MaxAndMin> lstWeiYiInfo = new System.Collections.Generic.List<MaxAndMin>();
        /// <summary>
        /// 主应变差与 m_YBHChnInfo 一一对应
        /// </summary>
        public System.Collections.Generic.List<StrainDifferInfos> lstStrainDifferInfos = new System.Collections.Generic.List<StrainDifferInfos>();
        /// <summary>
        /// PCB thicknesses; GetPCBValueWhenMaxStrainMaxOrMin uses only the largest and returns
        /// empty strings when this list is empty.
        /// </summary>
        public System.Collections.Generic.List<float> lstPCBHouDu = new System.Collections.Generic.List<float>();
        /// <summary>
        /// 获取力与位移的统计值
        /// </summary>
        /// <param name="liInfo">力的最大最小值</param>
        /// <param name="weiYiInfo">位移的最大最小值</param>
        public void GetLiWeiYiValue( out MaxAndMin liInfo,out MaxAndMin weiYiInfo)
        {
            liInfo = GetStatInfo(lstLiInfo);
            weiYiInfo = GetStatInfo(lstWeiYiInfo);
          
        }

        /// <summary>
        /// Returns a freshly constructed MaxAndMin for a null or empty list. Otherwise the largest
        /// m_Max and the smallest m_Min are found independently, each paired with the time of the
        /// entry it came from; IndexOf picks the first entry on ties. Example: maxima {3, 7, 7} and
        /// minima {-1, -4, 0} give max "7" with entry 1's time and min "-4" with entry 1's time.
        /// </summary>
        private MaxAndMin GetStatInfo(System.Collections.Generic.List<MaxAndMin> lstInfo)
        {
            MaxAndMin mmaxInfo;
            mmaxInfo = new MaxAndMin();
            if (lstInfo != null && lstInfo.Count > 0)
            {
                List<double> lstMax = lstInfo.Select(s => ExtFun.ToDouble(s.m_Max.Value)).ToList();
                List<double> lstMin = lstInfo.Select(s => ExtFun.ToDouble(s.m_Min.Value)).ToList();

                double maxValue = lstMax.Max();
                double minValue = lstMin.Min();
                int maxindex = lstMax.IndexOf(maxValue);
                int minindex = lstMin.IndexOf(minValue);

                mmaxInfo.m_Max.Value = maxValue.ToString();
                mmaxInfo.m_Max.Time = lstInfo[maxindex].m_Max.Time;
                mmaxInfo.m_Min.Value = minValue.ToString();
                mmaxInfo.m_Min.Time = lstInfo[minindex].m_Min.Time;
            }
            return mmaxInfo;
        }

        /// <summary>
        /// 获取最大应变信号的的最大最小值
        /// </summary>
        /// <param name="max"></param>
        /// <param name="min"></param>
        public void GetMaxStrainMaxMinValue(out string max, out string min)
        {
            // Both outputs stay empty strings when no group has both values.
            max = "";
            min = "";

            List<double> lstMax = new List<double>();
            List<double> lstMin = new List<double>();

            // Only the max-strain channel's own max and min are read. A group missing either one
            // is skipped entirely, so the two lists always stay the same length.
            foreach (var single in lstStrainDifferInfos)
            {
                if (single == null)
                {
                    continue;
                }
                YBHChnInfo infos = single.m_YBHChnInfo;
                if (!string.IsNullOrEmpty(infos.m_MaxStrain.m_Self.m_Max.Value) && !string.IsNullOrEmpty(infos.m_MaxStrain.m_Self.m_Min.Value))
                {
                    lstMax.Add(infos.m_MaxStrain.m_Self.m_Max.Value.ToDouble());
                    lstMin.Add(infos.m_MaxStrain.m_Self.m_Min.Value.ToDouble());
                }
            }
            if (lstMax != null && lstMax.Count > 0)
            {
                max = lstMax.Max().ToString();
            }
            if (lstMin != null && lstMin.Count > 0)
            {
                min = lstMin.Min().ToString();
            }
        }

        /// <summary>
        /// Finds the group with the highest max-strain maximum and the group with the lowest
        /// max-strain minimum. Only groups with max, min and difference-at-self-max all non-empty
        /// count. For each found group, the absolute strain difference is converted through
        /// PcbThicknessChart.GetStrainValue using the largest PCB thickness, and the result is
        /// rounded to a whole number. Outputs stay empty when no group qualifies.
        /// </summary>
        public void GetPCBValueWhenMaxStrainMaxOrMin(out string pcbMax, out string pcbMin)
        {
            pcbMax = pcbMin = "";
            if (lstPCBHouDu == null || lstPCBHouDu.Count == 0)
            {
                return;
            }
            double max = 0;
            double min = 0;
            int maxindex = -1;
            int minindex = -1;
            for (int i = 0; i < lstStrainDifferInfos.Count; i++)
            {
                StrainDifferInfos differinfo = lstStrainDifferInfos[i];
                if (differinfo == null)
                {
                    continue;
                }
                YBHChnInfo infos = differinfo.m_YBHChnInfo;
                if (!string.IsNullOrEmpty(infos.m_MaxStrain.m_Self.m_Max.Value) && !string.IsNullOrEmpty(infos.m_MaxStrain.m_Self.m_Min.Value) && !string.IsNullOrEmpty(infos.m_MaxStrain.m_DifferWhenSelfMax.Value))
                {
                    double tmpMax = infos.m_MaxStrain.m_Self.m_Max.Value.ToDouble();
                    double tmpMin = infos.m_MaxStrain.m_Self.m_Min.Value.ToDouble();
                    // The first qualifying group sets both extremes; because the comparisons after
                    // it are strict, an equal later value does not replace it.
                    if (maxindex == -1)
                    {
                        max = tmpMax;
                        min = tmpMin;
                        maxindex = i;
                        minindex = i;
                    }
                    if (tmpMax > max)
                    {
                        max = tmpMax;
                        maxindex = i;
                    }
                    if (tmpMin < min)
                    {
                        min = tmpMin;
                        minindex = i;
                    }
                }
            }
            float houdu =lstPCBHouDu.Max();//目前取最大的PCB厚度
            if (maxindex!=-1)
            {
                double strainValue = lstStrainDifferInfos[maxindex].m_YBHChnInfo.m_MaxStrain.m_DifferWhenSelfMax.Value.ToDouble();
                strainValue = Math.Abs(strainValue);
                pcbMax = CommonReport.Pcb.PcbThicknessChart.GetStrainValue(houdu, strainValue).Round(0).ToString();
            }
            if (minindex!=-1)
            {
                // The min result also reads m_DifferWhenSelfMax, here from the group that holds
                // the lowest minimum.
                double strainValue = lstStrainDifferInfos[minindex].m_YBHChnInfo.m_MaxStrain.m_DifferWhenSelfMax.Value.ToDouble();
                strainValue=Math.Abs(strainValue);
                pcbMin = CommonReport.Pcb.PcbThicknessChart.GetStrainValue(houdu, strainValue).Round(0).ToString();
            }
        }

        /// <summary>
        /// 获取各组最大应变信号与最小应变信号的最大值、最小值
        /// </summary>
        /// <param name="lstMaxStrainMax"></param>
        /// <param name="lstMaxStrainMin"></param>
        /// <param name="lstMinStrainMax"></param>
        /// <param name="lstMinStrainMin"></param>
        public void GetAllMaxStrainMaxAndMinStrainMax(out  System.Collections.Generic.List<double> lstMaxStrainMax,out System.Collections.Generic.List<double> lstMaxStrainMin,out System.Collections.Generic.List<double> lstMinStrainMax,out System.Collections.Generic.List<double> lstMinStrainMin)
        {
            // Fills four parallel lists with one entry per group, and only for groups where all
            // four values are non-empty, so index i refers to the same group in every list.
            lstMaxStrainMax = new List<double>();
            lstMaxStrainMin = new List<double>();
            lstMinStrainMax = new List<double>();
            lstMinStrainMin = new List<double>();
            foreach (var single in lstStrainDifferInfos)
            {
                if (single == null)
                {
                    continue;
                }
                YBHChnInfo infos = single.m_YBHChnInfo;
                if (!string.IsNullOrEmpty(infos.m_MaxStrain.m_Self.m_Max.Value) && !string.IsNullOrEmpty(infos.m_MaxStrain.m_Self.m_Min.Value) && !string.IsNullOrEmpty(infos.m_MinStrain.m_Self.m_Max.Value) && !string.IsNullOrEmpty(infos.m_MinStrain.m_Self.m_Min.Value))
                {
                    lstMaxStrainMax.Add(infos.m_MaxStrain.m_Self.m_Max.Value.ToDouble());
                    lstMaxStrainMin.Add(infos.m_MaxStrain.m_Self.m_Min.Value.ToDouble());

                    lstMinStrainMax.Add(infos.m_MinStrain.m_Self.m_Max.Value.ToDouble());
                    lstMinStrainMin.Add(infos.m_MinStrain.m_Self.m_Min.Value.ToDouble());
                }
            }
        }
    }

    /// <summary>
    /// Per-group strain data: the source channel infos and the YBHChnInfo whose max- and min-strain
    /// values the ReportInfo methods read.
    /// </summary>
    public class StrainDifferInfos
    {
        public List<StrainChnInfo> lstSourceChnInfo = new List<StrainChnInfo>();
        public YBHChnInfo m_YBHChnInfo = new YBHChnInfo();
    }
}
