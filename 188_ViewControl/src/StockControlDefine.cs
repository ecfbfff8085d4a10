/*
 * Holds the shared constants for the stock-wave chart. These are its plugin GUID and name id, and
 * the numeric ids for acceleration, pulse and speed. They also include the XML names used for its
 * parameters and signal info, the peak/valley tolerance for pattern matching, and the node name
 * for signal ids.
 */
using System;
using Algorithm;

namespace ViewControl
{
    class StockControlDefine
    {
        /// <summary>
        /// ChatPlugin copies this into ChatGUID and CHAT_NAMEID into ChatNameID, and
        /// StockWaveControlAx passes CHAT_NAMEID to SetupForWord.
        /// </summary>
        public const string CHAT_GUID = "68A2CEEA-53C9-41AF-A4D7-B661A92C8411";

        public const int CHAT_NAMEID = 3052;

        /// <summary>
        /// 加速度
        /// </summary>
        public const int Acceleration = 3053;

        /// <summary>
        /// 脉冲
        /// </summary>
        public const int PluaseWidth = 3054;

        /// <summary>
        /// 速度
        /// </summary>
        public const int SpeedRate = 3055;

        /// <summary>
        /// These strings are the names written into stored parameter XML, so renaming one means
        /// previously saved data is no longer found under it.
        /// </summary>
        public const string Xml_StockWaveParam = "StockControlParam";
        public const string Xml_StockWaveType = "StockControlType";
        public const string Xml_UpOffset = "StockControlUpOffset";
        public const string Xml_DownOffset = "StockControlDownOffset";
        public const string Xml_Acceleration = "StockControlAcceleration";
        public const string Xml_PluaseWidth = "StockControlPluaseWidth";
        public const string Xml_StockWaveGroup = "StockControlGroup";
        public const string Xml_StockWaveSerNumber = "SeleSerNumber";

        /// <summary>
        /// The m_ and str prefixes are part of the stored names and must stay exactly as written.
        /// </summary>
        public const string Xml_SignalInfo_AnalysisType = "strAnalysisType";
        public const string Xml_SignalInfo_SignalType = "SignalType";
        public const string Xml_SignalInfo_RunSerialNumber = "strRunSerialNumber";
        public const string Xml_SignalInfo_Name = "Name";
        public const string Xml_SignalInfo_Valid = "bValid";

        public const string Xml_SignalInfo_Status = "m_nStatus";

        public const string Xml_OffsetType = "OffsetType";
        public const string Xml_ParamVisible = "ParamVisible";


        public const float StockDefineOffset = 20;    // 形态匹配允许的误差峰谷

        /// <summary>
        /// This is static readonly rather than const, so other assemblies read the value at run
        /// time instead of compiling a copy in.
        /// </summary>
        public static readonly String StockWaveNodeName = "StockWaveSignalID";
    }
}
