/*
 * Covers two parts of voltage calibration. A parameter class adds input type, upper frequency,
 * anti-alias value and coefficient to the shared XML round trip, and writes a settings header into
 * the export sheet. A status class turns one measure range into an ordered queue of standard
 * voltages in its constructor. A caller then takes values with ReadStandard until Completed is
 * true, reading IsNegative and StandardIndex after each take, and may skip ahead with
 * ClearExpiredStandards.
 */
using System;
using System.Collections.Generic;
using DORVAREN.Demarcate;
using System.Xml;
using ObdeVio;
using DH.Xml;

namespace DORVAREN.Demarcate.VoltageValueError
{
    class VoltageValueErrorParameter:ADemarcateDeviceParameter
    {
        /// <summary>
        /// 输入形式 0 差分 1 单端 2 自屏蔽单端
        /// InputType_Differential="1"
        /// InputType_Ending="2"
        /// InputType_Self_Shielding="4"
        /// InputType_SixtyShielding="8"
        /// </summary>
        public string InputType { get; set; }

        /// <summary>
        /// 上限频率
        /// </summary>
        public string UpperFreq { get; set; }

        /// <summary>
        /// 抗混採样值
        /// </summary>
        public string AntiFilter { get; set; }

        /// <summary>
        /// 系数
        /// </summary>
        public string Coffie { get; set; }


        public override void FillXmlNode(ref XmlNode node)
        {
            base.FillXmlNode(ref node);
            node.WriteValue("InputType", InputType);
            node.WriteValue("UpperFreq", this.UpperFreq);
            node.WriteValue("AntiFilter", this.AntiFilter);
            // The coefficient is stored under the element name Coefficient, not the property name,
            // and FromXmlNode reads it back from that same name.
            node.WriteValue("Coefficient", this.Coffie);
        }

        public override void FromXmlNode(XmlNode node)
        {
            base.FromXmlNode(node);
            InputType = node.ReadString("InputType", "");
            UpperFreq = node.ReadString("UpperFreq", "");
            AntiFilter = node.ReadString("AntiFilter", "");
            Coffie = node.ReadString("Coefficient", "");
        }

        public override void SaveExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35459) + DemarcateEnv.Instance.ToFrequenceString(this.SampleFrequency));//5000Hz
            excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35460) + this.GetStrSampleMode());//采集方式：二阶平均
            excelFile.AddMergeCellValue(nRowIndex, 5, nRowIndex, 6, ObdeVio.MultiLanguage.GetText(35461));//标定参数
            excelFile.AddMergeCellValue(nRowIndex, 7, nRowIndex, 8, ObdeVio.MultiLanguage.GetText(35462) + this.InputType);//输入形式：差分
            excelFile.AddMergeCellValue(nRowIndex, 9, nRowIndex, 10, ObdeVio.MultiLanguage.GetText(35464) + this.Coffie);//系数
            nRowIndex++;

            ObdeVio.CommonIniFile ini = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // A missing key or a value of 0 in the SystemParameter section of the hardware config
            // leaves the flag off.
            bool b29Pzg = ini.ReadInt("SystemParameter", "Is29Pzg", 0) != 0;
            // bSingle is true only when the calibration scope is NonChannel or System and the
            // hardware flag is set. In that case the second row's anti-alias and upper-frequency
            // cells are left out.
            bool bSingle = ((DemarcateScope.NonChannel == DemarcateEnv.CurrentDemarcateScope)
                                || (DemarcateScope.System == DemarcateEnv.CurrentDemarcateScope)) && b29Pzg;

            //抗混值：1Hz 上限频率 1Hz
            if (!bSingle)
            {
                excelFile.AddMergeCellValue(nRowIndex, 1, nRowIndex, 2, ObdeVio.MultiLanguage.GetText(35463) + this.AntiFilter);//抗混值
                excelFile.AddMergeCellValue(nRowIndex, 3, nRowIndex, 4, ObdeVio.MultiLanguage.GetText(35466) + this.UpperFreq);//上限频率
            }
            // The counter moves two rows whether or not the second row was filled. Entering at row
            // 5, rows 5 and 6 are used, row 7 stays empty and the next block starts at 8.
            nRowIndex += 2;
            // Styles the two rows just written, nRowIndex-3 to nRowIndex-2, across columns 1 to
            // 11.
            excelFile.SetFontStyle(nRowIndex - 3, 1, OfficeReport.Excel.HorizontalAlignment.Left, OfficeReport.Excel.VerAlignment.Center, nRowIndex - 2, 11, unchecked((int)0xFF000000), 10, "", false, true);
        }

    }

    /// <summary>
    /// 状态，主要
    /// </summary>
    internal class VoltageValueStatus
    {
        List<float> m_Standards = new List<float>();
        int _standardIndex = -1;
        public int StandardIndex
        {
            get
            {
                return _standardIndex;
            }
        }

        private int _standardCount;
        public int StandardCount
        {
            get
            {
                return _standardCount;
            }
        }

        public int Scope;

        /// <summary>
        /// Builds the sequence in two possible shapes. It starts with an optional 0 and the nonzero
        /// standards in ascending order. Then it adds either 0 and the same standards negated, or
        /// the standards back down from the second largest, ending in 0. NoZero drops every 0
        /// entry. With standards {1,2}, not reversed gives 0,1,2,1,0 and reversed gives
        /// 0,1,2,0,-1,-2.
        /// </summary>
        public VoltageValueStatus(MeasureRange<int,float> range ,bool reversedEnabled,bool NoZero)
        {
            Scope = range.Scope;

            if (!NoZero)
            {
                m_Standards.Add(0);
            }
            range.Standards.Sort();
            //量程:1-0-1-0-2
            foreach(float std in range.Standards)
            {
                float stdValue = (float)std;
                // Values within 1e-05 of zero are skipped, so the range's own zero entries do not
                // add to the explicit 0 points.
                if(Math.Abs(stdValue) <= 1e-05)
                    continue;
                m_Standards.Add(stdValue);
            }
            if (reversedEnabled)
            {
                if (!NoZero)
                {
                    m_Standards.Add(0);
                }

                foreach (float std in range.Standards)
                {
                    float stdValue = (float)std;
                    if (Math.Abs(stdValue) <= 1e-05)
                        continue;
                    m_Standards.Add(stdValue * (-1));
                }                
            }
            else
            {
                for (int i = range.Standards.Count - 2; i >= 0; --i)
                {
                    if (Math.Abs(range.Standards[i]) <= 1e-05)
                        continue;
                    m_Standards.Add((float)range.Standards[i]);
                }

                if (!NoZero)
                {
                    m_Standards.Add(0);
                }
            }
            _standardIndex = -1;
            _standardCount = m_Standards.Count;
        }
        bool m_negative = false;
        public bool IsNegative { get { return m_negative; } }

        public bool Completed
        {
            get
            {
                // True once every standard has been taken or cleared. ReadStandard must not be
                // called after this, as it reads index 0 of an empty list.
                if (m_Standards.Count >= 1)
                    return false;
                return true;
            }
        }

        //移除过期额标准电压
        public float ReadStandard()
        {
            float current = m_Standards[0];
            // A zero takes its sign from the value after it: negative unless that value is
            // positive. A trailing 0 keeps the previous sign.
            if (current > 0)
            {
                m_negative = false;
            }
            else if (current < 0)
            {
                m_negative = true;
            }
            else
            {
                if (m_Standards.Count > 1)
                {
                    m_negative = !(m_Standards[1] > 0);
                }
            }
            m_Standards.RemoveAt(0);
            // Gives the position of the value just returned in the full sequence. With 5 entries,
            // the first read leaves 4 and gives index 0.
            this._standardIndex = this._standardCount - m_Standards.Count - 1;
            return current;
        }
        /// <summary>
        /// 清除过期的标准电压 ，当零点时判断是通道切换到0/1
        /// </summary>
        /// <param name="currentStandard"></param>
        /// <param name="isPositive"></param>
        public void ClearExpiredStandards(float currentStandard, bool isPositive)
        {
            // For 0 with isPositive set, nothing is removed. Otherwise the front entry is dropped,
            // and removal continues until the next 0 is first. From 0,1,2,1,0, a call with 0 and
            // false leaves only the final 0.
            if (currentStandard == 0)
            {
                //0到1 
                if (isPositive)
                {
                    return;
                }
                else
                {
                    //1到0
                    m_Standards.RemoveAt(0);
                    int index = m_Standards.IndexOf(currentStandard);
                    while (index != 0)
                    {
                        m_Standards.RemoveAt(0);
                        index = m_Standards.IndexOf(currentStandard);

                    }
                }

            }
            else
            {
                // The value must be present. Entries ahead of it are removed until it reaches
                // index 0, so the next ReadStandard returns it.
                int index = m_Standards.IndexOf(currentStandard);
                while (index != 0)
                {
                    m_Standards.RemoveAt(0);
                    index = m_Standards.IndexOf(currentStandard);

                }
            }

            return;
        }

    }
}
