using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Channel
{
    /// <summary>
    /// 一个标定点：标准值和测量值
    /// </summary>
    public class CalibrateValue
    {
        public bool bCalibrate;         //该点是否参与标定
        public float fltStandValue;     //标准值
        public float fltMeasureValue;   //测量值
    }

    /// <summary>
    /// 通道的多项式标定参数：y = a0 + a1*x + ... + an*x^n
    /// 以及标定过程(起始值、步值、行程类型、循环次数、标定点数)
    /// </summary>
    public class CalibrateParam
    {
        private const string XML_CALIBRATE = "Calibrate";
        private const string XML_USERESULT = "UseResult";
        private const string XML_POWER = "CalPower";
        private const string XML_COEF = "CalCoef";
        private const string XML_TIME = "Time";
        private const string XML_FIRSTVALUE = "FirstValue";
        private const string XML_PEDOMETER = "Pedometer";
        private const string XML_JOURNEYTYPE = "JourneyType";
        private const string XML_CYCCOUNT = "CycCount";
        private const string XML_CALIBRATECOUNT = "CalibrateCount";

        public bool m_bCalibrate;                   //已标定
        public bool m_bUseResult;                   //使用标定结果
        public bool m_bEvsaLinJianDingSuccess;      //检定成功
        public int m_nCalPower;                     //多项式阶数
        public float[] m_fltCalCoef;                //多项式系数 a0..an
        public string m_strTime;                    //标定时间

        protected float m_fltFirstValue;
        protected float m_fltPedometer;
        protected int m_nJourneyType;
        protected int m_nCycCount;
        protected int m_nCalibrateCount;

        public CalibrateParam()
        {
            m_nCalPower = 1;
            m_fltCalCoef = new float[] { 0, 1 };
            m_strTime = "";
            m_nCycCount = 1;
        }

        public float GetFirstValue() { return m_fltFirstValue; }
        public void SetFirstValue(float value) { m_fltFirstValue = value; }
        public float GetPedometer() { return m_fltPedometer; }
        public void SetPedometer(float value) { m_fltPedometer = value; }
        public int GetJourneyType() { return m_nJourneyType; }
        public void SetJourneyType(int value) { m_nJourneyType = value; }
        public int GetCycCount() { return m_nCycCount; }
        public void SetCycCount(int value) { m_nCycCount = value; }
        public int GetCalibrateCount() { return m_nCalibrateCount; }
        public void SetCalibrateCount(int value) { m_nCalibrateCount = value; }

        //多项式的值
        public double GetValue(double x)
        {
            double result = 0, power = 1;
            for (int i = 0; i <= m_nCalPower && i < m_fltCalCoef.Length; i++)
            {
                result += m_fltCalCoef[i] * power;
                power *= x;
            }
            return result;
        }

        //标定结果的文字：未标定时为空，否则为标定多项式，如"y=0.5+2x+0.1x^2"
        public string GetDetail()
        {
            if (!m_bCalibrate || m_fltCalCoef == null)
                return "";
            string text = "y=";
            for (int i = 0; i <= m_nCalPower && i < m_fltCalCoef.Length; i++)
            {
                if (i > 0 && m_fltCalCoef[i] >= 0)
                    text += "+";
                text += m_fltCalCoef[i] + (i == 0 ? "" : (i == 1 ? "x" : "x^" + i));
            }
            return text;
        }

        //满度±fltFull经标定多项式换算后的量程
        public void GetMeasureRange(float fltFull, out double dbMin, out double dbMax)
        {
            double a = GetValue(-fltFull), b = GetValue(fltFull);
            dbMin = Math.Min(a, b);
            dbMax = Math.Max(a, b);
        }

        //多项式公式，如"y=0.5+2x+0.1x^2"；bWithZero为false时省略为0的项
        public string GetMultinomiaFormula(bool bWithZero)
        {
            StringBuilder sb = new StringBuilder("y=");
            bool bFirst = true;
            for (int i = 0; i <= m_nCalPower && i < m_fltCalCoef.Length; i++)
            {
                float coef = m_fltCalCoef[i];
                if (!bWithZero && coef == 0)
                    continue;
                if (!bFirst && coef >= 0)
                    sb.Append("+");
                sb.Append(coef);
                if (i >= 1)
                    sb.Append("x");
                if (i >= 2)
                    sb.Append("^").Append(i);
                bFirst = false;
            }
            if (bFirst)
                sb.Append("0");
            return sb.ToString();
        }

        public CalibrateParam Clone()
        {
            CalibrateParam param = (CalibrateParam)MemberwiseClone();
            param.m_fltCalCoef = (float[])m_fltCalCoef.Clone();
            return param;
        }

        public void CopyData(CalibrateParam param)
        {
            m_bCalibrate = param.m_bCalibrate;
            m_bUseResult = param.m_bUseResult;
            m_bEvsaLinJianDingSuccess = param.m_bEvsaLinJianDingSuccess;
            m_nCalPower = param.m_nCalPower;
            m_fltCalCoef = (float[])param.m_fltCalCoef.Clone();
            m_strTime = param.m_strTime;
            m_fltFirstValue = param.m_fltFirstValue;
            m_fltPedometer = param.m_fltPedometer;
            m_nJourneyType = param.m_nJourneyType;
            m_nCycCount = param.m_nCycCount;
            m_nCalibrateCount = param.m_nCalibrateCount;
        }

        public void Save(XmlElement node)
        {
            AddChild(node, XML_CALIBRATE, m_bCalibrate.ToString());
            AddChild(node, XML_USERESULT, m_bUseResult.ToString());
            AddChild(node, XML_POWER, m_nCalPower.ToString());
            string[] coefs = new string[m_fltCalCoef.Length];
            for (int i = 0; i < coefs.Length; i++)
                coefs[i] = m_fltCalCoef[i].ToString();
            AddChild(node, XML_COEF, string.Join(",", coefs));
            AddChild(node, XML_TIME, m_strTime);
            AddChild(node, XML_FIRSTVALUE, m_fltFirstValue.ToString());
            AddChild(node, XML_PEDOMETER, m_fltPedometer.ToString());
            AddChild(node, XML_JOURNEYTYPE, m_nJourneyType.ToString());
            AddChild(node, XML_CYCCOUNT, m_nCycCount.ToString());
            AddChild(node, XML_CALIBRATECOUNT, m_nCalibrateCount.ToString());
        }

        public void Load(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                string strValue = node.ChildNodes[i].InnerText;
                switch (node.ChildNodes[i].Name)
                {
                    case XML_CALIBRATE: Boolean.TryParse(strValue, out m_bCalibrate); break;
                    case XML_USERESULT: Boolean.TryParse(strValue, out m_bUseResult); break;
                    case XML_POWER: Int32.TryParse(strValue, out m_nCalPower); break;
                    case XML_COEF:
                        {
                            string[] arr = strValue.Split(',');
                            m_fltCalCoef = new float[arr.Length];
                            for (int j = 0; j < arr.Length; j++)
                                Single.TryParse(arr[j], out m_fltCalCoef[j]);
                        }
                        break;
                    case XML_TIME: m_strTime = strValue; break;
                    case XML_FIRSTVALUE: Single.TryParse(strValue, out m_fltFirstValue); break;
                    case XML_PEDOMETER: Single.TryParse(strValue, out m_fltPedometer); break;
                    case XML_JOURNEYTYPE: Int32.TryParse(strValue, out m_nJourneyType); break;
                    case XML_CYCCOUNT: Int32.TryParse(strValue, out m_nCycCount); break;
                    case XML_CALIBRATECOUNT: Int32.TryParse(strValue, out m_nCalibrateCount); break;
                }
            }
        }

        internal static void AddChild(XmlElement node, string strName, string strValue)
        {
            XmlElement ele = node.OwnerDocument.CreateElement(strName);
            ele.InnerText = strValue;
            node.AppendChild(ele);
        }
    }

    /// <summary>
    /// 两点标定的线性系数：EU = K * mV + B
    /// </summary>
    public class CalibrateCoief
    {
        public int m_nCoiefType;
        public double m_dbKCoief = 1;
        public double m_dbBCoief;
        public double m_dbFirstMV;
        public double m_dbSecondMV;
        public double m_dbFirstEU;
        public double m_dbSecondEU;

        //由两个标定点计算K、B；两点电压相同时不计算
        public void CalKBValue()
        {
            if (m_dbSecondMV == m_dbFirstMV)
                return;
            m_dbKCoief = (m_dbSecondEU - m_dbFirstEU) / (m_dbSecondMV - m_dbFirstMV);
            m_dbBCoief = m_dbFirstEU - m_dbKCoief * m_dbFirstMV;
        }

        //由K、B计算两个标定点：0和dbMaxValue
        public void CalTwoPoint(double dbMaxValue)
        {
            m_dbFirstMV = 0;
            m_dbFirstEU = m_dbBCoief;
            m_dbSecondMV = dbMaxValue;
            m_dbSecondEU = m_dbKCoief * dbMaxValue + m_dbBCoief;
        }

        //满度±fltFull经线性系数换算后的量程
        public void GetMeasureRange(float fltFull, out double dbMin, out double dbMax)
        {
            double a = -m_dbKCoief * fltFull + m_dbBCoief, b = m_dbKCoief * fltFull + m_dbBCoief;
            dbMin = Math.Min(a, b);
            dbMax = Math.Max(a, b);
        }

        //线性公式的文字，如"y=2x+0.5"
        public static string GetDetail(double dbK, double dbB)
        {
            return "y=" + dbK + "x" + (dbB >= 0 ? "+" : "") + dbB;
        }

        public CalibrateCoief Clone()
        {
            return (CalibrateCoief)MemberwiseClone();
        }

        public void CopyData(CalibrateCoief coief)
        {
            m_nCoiefType = coief.m_nCoiefType;
            m_dbKCoief = coief.m_dbKCoief;
            m_dbBCoief = coief.m_dbBCoief;
            m_dbFirstMV = coief.m_dbFirstMV;
            m_dbSecondMV = coief.m_dbSecondMV;
            m_dbFirstEU = coief.m_dbFirstEU;
            m_dbSecondEU = coief.m_dbSecondEU;
        }

        public void Save(XmlElement node)
        {
            CalibrateParam.AddChild(node, "CoiefType", m_nCoiefType.ToString());
            CalibrateParam.AddChild(node, "K", m_dbKCoief.ToString("R"));
            CalibrateParam.AddChild(node, "B", m_dbBCoief.ToString("R"));
        }

        public void Load(XmlNode node)
        {
            XmlNode xn = node.SelectSingleNode("CoiefType");
            if (xn != null) Int32.TryParse(xn.InnerText, out m_nCoiefType);
            xn = node.SelectSingleNode("K");
            if (xn != null) Double.TryParse(xn.InnerText, out m_dbKCoief);
            xn = node.SelectSingleNode("B");
            if (xn != null) Double.TryParse(xn.InnerText, out m_dbBCoief);
        }
    }
}
