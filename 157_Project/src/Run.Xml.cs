using System.IO;
using System.Xml;
using ObdeVio;

namespace Project
{
    public partial class Run
    {
        /// <summary>
        /// 读取运行文件并取其中名为 strNodeName 的节点（文件或节点不存在时为 null）
        /// </summary>
        private static object LoadXmlAndGetNodeFun(string strFilePath, string strNodeName)
        {
            return Utility.GetXmlNode(strFilePath, strNodeName);
        }

        /// <summary>
        /// 读入整个XML文件
        /// </summary>
        private static object LoadXmlFun(string strFilePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(strFilePath);
            return doc;
        }

        /// <summary>
        /// 目录与文件名拼成路径
        /// </summary>
        private static object SplicFun(string strDir, string strFileName)
        {
            return Path.Combine(strDir, strFileName);
        }
    }
}
