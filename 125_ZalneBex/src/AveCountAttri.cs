using System.Xml;
using ObdeVio;
using Algorithm;

namespace ZalneBex
{
    /// <summary>
    /// 计次属性
    /// </summary>
    public class AveCountAttri : SignalAttri
    {
        /// <summary>
        /// 采样数
        /// </summary>
        public int m_nAveCount;
        /// <summary>
        /// 能否时光倒流
        /// </summary>
        public bool m_bCanReBack;

        /// <summary>
        /// 节点名称定义
        /// </summary>
        public const string XML_AVECOUNT = "AveCount";
        /// <summary>
        /// 节点名称定义
        /// </summary>
        public const string XML_CANREBACK = "CanReBack";
        /// <summary>
        /// 定义XML配置文件节点：手动删除数据
        /// </summary>
        public const string XML_HANDDELDATA = "HandData";
        /// <summary>
        /// 定义XML配置文件节点：存储类型
        /// </summary>
        public const string XML_STORETYPE = "StoreType";

        /// <summary>
        /// 手动删除数据
        /// </summary>
        public bool m_bHandDelData;

        /// <summary>
        ///0：上升沿
        /// 1：下降沿
        /// 2：用户定义
        /// </summary>
        public int m_nStoreType;

        /// <summary>
        /// 重载基类的SavesignalAttri
        /// </summary>
        /// <param name="node"></param>
        public override void SaveSignalAttri(XmlElement node)
        {
            // Each field is written as its own child element under the names defined above;
            // renaming a constant breaks loading of settings files that were already saved.
            ExtFun.AddChild(node, XML_AVECOUNT, m_nAveCount);
            ExtFun.AddChild(node, XML_CANREBACK, m_bCanReBack);
            ExtFun.AddChild(node, XML_HANDDELDATA, m_bHandDelData);
            ExtFun.AddChild(node, XML_STORETYPE, m_nStoreType);
            // The base settings are written after this class's own fields, so the children appear
            // in that order under the same node.
            base.SaveSignalAttri(node);
        }

        /// <summary>
        /// 重载基类LoadSignalAttri方法
        /// </summary>
        /// <param name="node"></param>
        public override void LoadSignalAttri(XmlNode node)
        {
            // Loading looks each value up by element name, so child order in the file does not
            // matter; a missing element is left to ExtFun.GetValue.
            ExtFun.GetValue(node, XML_AVECOUNT, ref m_nAveCount);
            ExtFun.GetValue(node, XML_CANREBACK, ref m_bCanReBack);
            ExtFun.GetValue(node, XML_HANDDELDATA, ref m_bHandDelData);
            ExtFun.GetValue(node, XML_STORETYPE, ref m_nStoreType);

            // The base class reads its own settings from the same node after this class's fields
            // are read.
            base.LoadSignalAttri(node);
        }
    }
}
