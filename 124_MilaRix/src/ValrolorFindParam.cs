using System;

namespace MilaRix
{
    /// <summary>
    /// 节点与文件夹名称：m_NodeType取ValrolorNodeName/HandNodeName/FastNodeName (同MHF的名称)，
    /// 数据文件夹按文件类型命名(GetFolderName)。No file of the part held these names.
    /// </summary>
    public static class NodeDefine
    {
        public const string ValrolorNodeName = "Valrolor";
        public const string HandNodeName = "Hand";
        public const string FastNodeName = "Fast";
        public const string FastDataNodeName = "FastData";

        public const string STOREFILENAME = "Store";
        public const string SNAPFILENAME = "Snap";
        public const string STRAINSURVEYFILENAME = "StrainSurvey";
        public const string STRAINSURVEYFOLDERNAME = "StrainSurvey";
        public const string ZEROFOLDERNAME = "Zero";

        /// <summary>
        /// 文件类型对应的数据文件夹名
        /// </summary>
        public static string GetFolderName(ValrolorFileType fileType)
        {
            switch (fileType)
            {
                case ValrolorFileType.ValrolorStore:
                case ValrolorFileType.HandStore:
                    return STOREFILENAME;
                case ValrolorFileType.ValrolorSnap:
                case ValrolorFileType.HandSnap:
                    return SNAPFILENAME;
                case ValrolorFileType.ValrolorStrainSurvey:
                case ValrolorFileType.HandStrainSurvey:
                    return STRAINSURVEYFOLDERNAME;
                case ValrolorFileType.ValrolorZero:
                case ValrolorFileType.HandZero:
                    return ZEROFOLDERNAME;
                case ValrolorFileType.FastData:
                    return FastDataNodeName;
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// 查找一个Valrolor文件的参数：分速度名称、序号、文件类型、文件名。
    /// written from its callers (CValrolorSignalManage.GetFindParam, DataExportWindow).
    /// </summary>
    public class CValrolorFindParam
    {
        public String m_RunName;
        public String m_RunSerial;
        public ValrolorFileType m_ValrolorFileType;
        public String m_FileName;
        /// <summary>
        /// 节点类型 NodeDefine.ValrolorNodeName / HandNodeName / FastNodeName
        /// </summary>
        public String m_NodeType;

        public CValrolorFindParam(String runName, String runSerial, ValrolorFileType valrolorFileType, String fileName, String nodeType)
        {
            m_RunName = runName;
            m_RunSerial = runSerial;
            m_ValrolorFileType = valrolorFileType;
            m_FileName = fileName;
            m_NodeType = nodeType;
        }

        /// <summary>
        /// 高速数据文件的信号
        /// </summary>
        public bool IsFastSignal
        {
            get { return m_ValrolorFileType == ValrolorFileType.FastData; }
        }

        public bool IsSame(CValrolorFindParam param)
        {
            return param != null && IsSame(param.m_RunName, param.m_RunSerial, param.m_ValrolorFileType, param.m_FileName);
        }

        public bool IsSame(String runName, String runSerial, ValrolorFileType valrolorFileType, String fileName)
        {
            return m_RunName == runName && m_RunSerial == runSerial
                && m_ValrolorFileType == valrolorFileType && m_FileName == fileName;
        }
    }

    /// <summary>
    /// 图中选中的信号及其所在文件的查找参数 (written from ChartView/TreeView)
    /// </summary>
    public class SignalItem
    {
        public CValrolorFindParam m_FindParam;
        public Algorithm.Signal m_Signal;

        public SignalItem(CValrolorFindParam findParam, Algorithm.Signal signal)
        {
            m_FindParam = findParam;
            m_Signal = signal;
        }
    }

    /// <summary>
    /// 选中信号的名称及其所在文件的查找参数 (written from ChartView/TreeView)
    /// </summary>
    public class SignalNameItem
    {
        public CValrolorFindParam m_FindParam;
        public String m_SignalName;

        public SignalNameItem(CValrolorFindParam findParam, String signalName)
        {
            m_FindParam = findParam;
            m_SignalName = signalName;
        }
    }

    /// <summary>
    /// 通道选择表格的一行 (DataGrid绑定Name)，written from ChannelSelectView
    /// </summary>
    public class WpfTest
    {
        public String Name { get; set; }
        public object Tag { get; set; }

        public WpfTest(String name, object tag)
        {
            Name = name;
            Tag = tag;
        }
    }
}
