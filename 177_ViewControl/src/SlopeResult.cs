/*
 * Holds the state SlopeControl keeps for each selected signal: its identity, the start, center and
 * end values, and the X data, Y data and three fitted lines for the source and reversed halves.
 * Reset and IsExistData define when the arrays count as usable, and only the identity is written
 * to or read from the layout.
 */
using System;
using Algorithm;
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    internal class SlopeResult
    {
        #region 数据
        const string Xml_SignalInfo = "SignalInfo";
        const string Xml_SignalName = "SignalName";
        const string Xml_SignalType = "SignalType";
        const string Xml_SignalSerialNum = "SignalSerialNum";
        const string Xml_RunSerialNum = "RunSerialNum";

        #endregion
        /// <summary>
        /// Identifies the entry; SlopeControl matches on its SerialNumber, and in AddLine and
        /// RemoveLine also on its RunSerialNumber.
        /// </summary>
        public SignalInfo m_SignalInfo;

        public float m_Start;
        public float m_End;
        public float m_Center;

        public float[] m_SourceXData;
        public float[] m_SourceYData;
        public float[] m_SourceUpLine;
        public float[] m_SourceDownLine;
        public float[] m_SourceMiddleLine;

        public float[] m_ReverseXData;
        public float[] m_ReverseYData;
        public float[] m_ReverseUpLine;
        public float[] m_ReverseDownLine;
        public float[] m_ReverseMiddleLine;

        /// <summary>
        /// Starts with empty arrays, so IsExistData is false until a result is computed.
        /// </summary>
        public SlopeResult()
        {
            Reset();
        }

        public void Reset()
        {
            // Arrays become empty rather than null, so GetDrawData returns {0, 0} and
            // SlopeControl's point mapping returns an empty array instead of failing.
            m_Start = 0;
            m_End = 0;
            m_Center = 0;
            m_SourceXData = new float[0];
            m_SourceYData = new float[0];
            m_SourceUpLine = new float[0];
            m_SourceDownLine = new float[0];
            m_SourceMiddleLine = new float[0];

            m_ReverseXData = new float[0];
            m_ReverseYData = new float[0];
            m_ReverseUpLine = new float[0];
            m_ReverseDownLine = new float[0];
            m_ReverseMiddleLine = new float[0];
        }

        public bool IsExistData()
        {
            // True only when the X data and the three fitted lines of both halves have at least
            // two values each; the Y data arrays are not checked.
            Boolean bData = false;
            if (m_SourceXData != null && m_SourceUpLine != null && m_SourceDownLine != null && m_SourceMiddleLine != null
                && m_ReverseXData != null && m_ReverseUpLine != null && m_ReverseDownLine != null && m_ReverseMiddleLine != null
                && m_SourceXData.Length >= 2 && m_SourceUpLine.Length >= 2 && m_SourceDownLine.Length >= 2 && m_SourceMiddleLine.Length >= 2
                && m_ReverseXData.Length >= 2 && m_ReverseUpLine.Length >= 2 && m_ReverseDownLine.Length >= 2 && m_ReverseMiddleLine.Length >= 2)
            {
                bData = true;
            }
            return bData;
        }


        public void SaveLayOut(XmlElement node)
        {
            // Writes a SignalInfo child holding the name, type, serial number and run serial
            // number; no computed values are saved.
            SignalInfo info = m_SignalInfo;
            XmlElement pSignalInfoElement = node.OwnerDocument.CreateElement(Xml_SignalInfo);
            ObdeVio.ExtFun.AddChild(pSignalInfoElement, Xml_SignalName, info.Name);
            ObdeVio.ExtFun.AddChild(pSignalInfoElement, Xml_SignalType, info.SignalType);
            ObdeVio.ExtFun.AddChild(pSignalInfoElement, Xml_SignalSerialNum, info.SerialNumber);
            ObdeVio.ExtFun.AddChild(pSignalInfoElement, Xml_RunSerialNum, info.RunSerialNumber);
            node.AppendChild(pSignalInfoElement);
        }

        public void LoadLayOut(XmlNode node)
        {
            XmlNode pSignalInfoElement = node.SelectSingleNode(Xml_SignalInfo);
            // A SignalInfo is always created, so an entry loaded without a SignalInfo element gets
            // one with default values instead of null.
            SignalInfo info = new SignalInfo(null);
            this.m_SignalInfo = info;

            if (pSignalInfoElement !=null)
            {
                string SignalName = "";
                string SignalNum = "";
                string RunSerial = "";
                int SignalType = 0;
                ObdeVio.ExtFun.GetValue(pSignalInfoElement, Xml_SignalName, ref SignalName);
                ObdeVio.ExtFun.GetValue(pSignalInfoElement, Xml_SignalType, ref SignalType);
                ObdeVio.ExtFun.GetValue(pSignalInfoElement, Xml_SignalSerialNum, ref SignalNum);
                ObdeVio.ExtFun.GetValue(pSignalInfoElement, Xml_RunSerialNum, ref RunSerial);

                info.Name = SignalName;
                info.SignalType = SignalType;
                info.SerialNumber = SignalNum;
                info.RunSerialNumber = RunSerial;
            }
        }
    }
}
