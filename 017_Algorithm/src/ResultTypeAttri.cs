using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 一个算法多个输出共用一个文件时输出信号的属性：其结果类型(读文件中的哪一列、哪种结果)存入信号的XML，
    /// 重开记录时读回，同 StatAttri 的 DataType
    /// </summary>
    public abstract class ResultTypeAttri : SignalAttri
    {
        protected const string XML_DATATYPE = "DataType";

        protected abstract int ResultType { get; set; }

        public override void SaveSignalAttri(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, XML_DATATYPE, ResultType);
            base.SaveSignalAttri(node);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            int type = ResultType;
            ObdeVio.ExtFun.GetValue(node, XML_DATATYPE, ref type);
            ResultType = type;
            base.LoadSignalAttri(node);
        }
    }
}
