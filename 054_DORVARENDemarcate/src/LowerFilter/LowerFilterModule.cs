/*
 * Holds the low-pass filter calibration template: general settings plus a list of precision
 * entries, each keyed by an input frequency and an upper-frequency text. FromXmlNode reads the
 * settings from the given node and appends one entry per Precision child. FillXmlNode empties the
 * node and writes the same names back. Bounds left at the float.MinValue/MaxValue defaults are not
 * written, and reading supplies those same defaults when a bound is absent, so an unset bound
 * survives a round trip. ReadPrecision then picks the entry that matches a requested frequency
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using Channel;
using System.Windows.Forms;
using DORVAREN.Demarcate.LowerFilter;
using DH.Xml;

namespace DORVAREN.Demarcate.LowerFilter
{

    /// <summary>
    /// 通道精度扩展参数,精度内容格式如下：
    /// <LowerFilter>
    ///     <Precision  Name="LowerFilter">
    ///         <InputFrequency>0.1</InputFrequency>
    ///         <UpperFrequency>fc*25</UpperFrequency>
    ///         <SampleFrequency>10</SampleFrequency>
    ///         <Lower></Lower>
    ///         <Upper></Upper>
    ///     </Precision>
    ///     <OutputPrecision>
    ///         <StartOutputValue>0.1</StartOutputValue>
    ///         <StopOutputValue>10000</StopOutputValue>
    ///         <Precision>0.8</Precision>
    ///     </OutputPrecision>
    ///     <IndicatedPrecision CalibDC="1">
    ///         <StartOutputValue>1250000</StartOutputValue>
    ///         <StopOutputValue>20000</StopOutputValue>
    ///         <Precision>0.0000432</Precision>
    ///     </IndicatedPrecision>
    ///     <ACRmsPrecision SampleFrq="50">
    ///         <StartFrq>1000</StartFrq>
    ///         <StopFrq>2500</StopFrq>
    ///         <Precision>
    ///             0.00016750,1000Hz0.02mV;0.00011660,1250Hz,0.02mV
    ///         </Precision>
    ///     </ACRmsPrecision>
    ///     <TimestampIntervalDeviation>
    ///         <FrequencyLower>0</FrequencyLower>
    ///         <Lower>0</Lower>
    ///         <Upper>100</Upper>
    ///     </TimestampIntervalDeviation>
    ///     <EXPrecision>   
    ///         <Lower>0,2.08；1,64.16；2,128.16；3,256.16；4,512.16；5,1024.16；6,2048.16；7,4096.16</Lower>
    ///         <Upper>0.25,1.33；2.5,40.96；5,81.96；10,163.96；20,327.96；40,655.96；80,1311.96；160,2943.96</Upper>
    ///     </EXPrecision>
    ///     <OrigPrecision SampleFrq="10">
    ///         <StartOutputValue></StartOutputValue>
    ///         <StopOutputValue></StopOutputValue>
    ///         <Precision></Precision>
    ///     </OrigPrecision>
    ///     <AC_Dif_Precision SampleFrq="10">
    ///         <StartOutputValue></StartOutputValue>
    ///         <StopOutputValue></StopOutputValue>
    ///         <Precision></Precision>
    ///     </AC_Dif_Precision>
    ///     <ChanceXY_Precision Frq1="10" Frq2="100">
    ///         <StartOutputValue></StartOutputValue>
    ///         <StopOutputValue></StopOutputValue>
    ///         <Precision></Precision>
    ///     </ChanceXY_Precision>
    ///     <Channal  Name="LowerFilter1" PrecisionMark="+10%">
    ///     </Channal >
    ///     <Channal  Name="LowerFilter2" PrecisionMark="+10%">
    ///     </Channal >
    /// </LowerFilter >
    /// </summary>
    public sealed class LowerFilterPrecision : PrecisionPair
    {
        /// <summary>
        /// Compared by exact integer equality in ReadPrecision.
        /// </summary>
        public int InputFrequency; 
        /// <summary>
        /// Kept as written, so expression text survives; ReadPrecision matches it ignoring case.
        /// </summary>
        public string UpperFrequency; 
        /// <summary>
        /// Read and written with the other fields but not used in matching.
        /// </summary>
        public float SampleFrequency;
    }


	/// <summary>
	/// Template extension for the low-pass filter module; the constructor's values apply only until
	/// FromXmlNode overwrites them, and FromXmlNode uses different fallbacks for some fields.
	/// </summary>
	public sealed class FilterTemplateExtendParameter : ExtendTemplateParameter
	{
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public FilterTemplateExtendParameter()
        { 
            InputVoltage = 50;
            // Starts as an empty list so ReadPrecision and FillXmlNode can iterate before anything
            // is loaded.
            Precisions = new List<LowerFilterPrecision>();

            ResultPrecision = 2;
            ErrorPrecision = 3;

            Delay = 1000;
            AverageCount = 100;
        }
        /// <summary>
        /// 输入电压
        /// </summary>
        public int InputVoltage { get; set; } 

        /// <summary>
        /// 输出精度
        /// </summary>
        public int ResultPrecision { get; set; }
        /// <summary>
        /// 得到误差精度 
        /// </summary>
        public int ErrorPrecision { get; set; }

        /// <summary>
        /// 平均次数
        /// </summary>
        public int AverageCount { get; set; }
        /// <summary>
        /// 延时
        /// </summary>
        public int Delay { get; set; }
 

        /// <summary>
        /// 滤波器满度精度
        /// </summary>
        public List<LowerFilterPrecision> Precisions { get; set; }
        /// <summary>
        /// 读取指定项的精度
        /// </summary>
        /// <param name="inputFrequency">输入频率</param>
        /// <param name="upperFrequency">上限频率</param>
        /// <returns></returns>
        public LowerFilterPrecision ReadPrecision(int inputFrequency, string upperFrequency)
        {
            // Linear scan that returns the first entry whose input frequency is equal and whose
            // upper-frequency text is equal ignoring case; e.g. (10, "fc*25") matches an entry
            // stored as "FC*25", and a later duplicate is never returned.
            foreach (LowerFilterPrecision precision in Precisions)
            {
                if (precision.InputFrequency == inputFrequency &&
                     precision.UpperFrequency.ToUpper().Equals(upperFrequency.ToUpper()))
                {
                    return precision;
                }
            }
            // No match gives null, so callers must check before using Lower/Upper.
            return null;
        }

        /// <summary>
        /// 从XML节点中获取参数,遵照模板中提供的格式
        /// </summary>
        /// <param name="node">参数节点</param>
        public override void FromXmlNode(XmlNode node)
        {
            // Missing InputVoltage, ResultPrecision and ErrorPrecision read as 0, not the
            // constructor's 50, 2 and 3, while Delay and AverageCount fall back to the same 1000
            // and 100 the constructor sets.
            InputVoltage = node.ReadInt32("InputVoltage", 0);
            ResultPrecision = node.ReadInt32("ResultPrecision", 0);
            ErrorPrecision = node.ReadInt32("ErrorPrecision", 0);

            Delay = node.ReadInt32("Delay", 1000);
            AverageCount = node.ReadInt32("AverageCount", 100);

            XmlNodeList filterNodes = node.SelectNodes("Precision");
            // With no Precision children the method stops after the scalar settings, leaving
            // Precisions as it was.
            if (filterNodes == null || filterNodes.Count < 1)
            {
                return;
            }
            foreach (XmlNode filterNode in filterNodes)
            {
                // Entries are appended rather than replacing the list, so Precisions gains one
                // item per child on top of whatever it already held.
                LowerFilterPrecision precision = new LowerFilterPrecision();
                precision.InputFrequency = filterNode.ReadInt32("InputFrequency", 0);
                precision.UpperFrequency = filterNode.ReadString("UpperFrequency", "");
                precision.SampleFrequency = filterNode.ReadSingle("SampleFrequency", 0f);
                // Absent bounds fall back to the PrecisionPair sentinels, which Check treats as no
                // limit on that side.
                precision.Lower = filterNode.ReadSingle("Lower", Single.MinValue);
                precision.Upper = filterNode.ReadSingle("Upper", float.MaxValue);
                Precisions.Add(precision);
            }
        }

        /// <summary>
        /// 写模板配置,按照模板中的格式书写XML节点
        /// </summary>
        /// <param name="node"></param>
        public override void FillXmlNode(ref XmlNode node)
        { 
            // Without an owner document no child elements can be created, so the node is left
            // untouched, existing content included.
            if (node.OwnerDocument == null)
            {
                return;
            }
           //移除当前的数据
            node.RemoveAll();
            // The base class is given the emptied node before this class adds its own elements.
            base.FillXmlNode(ref node); 

            // Element names match the ones FromXmlNode reads, so a saved node reloads to the same
            // values.
            node.WriteValue<int>("InputVoltage", InputVoltage);
            node.WriteValue<int>("ResultPrecision", ResultPrecision);
            node.WriteValue<int>("ErrorPrecision", ErrorPrecision);
            node.WriteValue<int>("Delay", Delay);
            node.WriteValue<int>("AverageCount", AverageCount);

            foreach (LowerFilterPrecision precision in Precisions)
            {
                if (node.OwnerDocument != null)
                {
                    XmlElement precisionNode = node.OwnerDocument.CreateElement("Precision");
                    precisionNode.WriteValue<int>("InputFrequency", precision.InputFrequency);
                    precisionNode.WriteValue<string>("UpperFrequency", precision.UpperFrequency);
                    precisionNode.WriteValue<float>("SampleFrequency", precision.SampleFrequency);

                    // A bound is written only if it differs from its sentinel: Lower = 0 differs
                    // from float.MinValue by about 3.4e38 and is written, while an untouched Lower
                    // differs by 0 and is skipped, and FromXmlNode then restores float.MinValue.
                    if (Math.Abs(precision.Lower - float.MinValue) > 1e-05)
                    {
                        precisionNode.WriteValue<float>("Lower", precision.Lower);
                    }
                    if (Math.Abs(precision.Upper - float.MaxValue) > 1e-05)
                    {
                        precisionNode.WriteValue<float>("Upper", precision.Upper);
                    }
                    // Entries are appended in list order, which is the order FromXmlNode rebuilds
                    // them in.
                    node.AppendChild(precisionNode);
                }
            }
        }
	}
}
