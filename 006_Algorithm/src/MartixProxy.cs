using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 声阵列界面的数据代理：找到(或不建)分析中的声阵列组，把它的算法交给阵列参数对象，
    /// 并从 MatrixView 保存的通道文件(Root/Count、Root/Channel)读回通道
    /// </summary>
    public class MartixProxy
    {
        /// <summary>
        /// 通道按序号找回输入信号时所用的查找接口(MatrixChannelInfo)
        /// </summary>
        public static ILookupSignal lookupSignal;

        public SoundMatrixGroup Group;
        public MartixContent martixContent;
        public bool IsExist;

        public MartixProxy(AnalysisAcoustics analysis, ILookupSignal lookup, DHCoordCanvas canvas)
        {
            lookupSignal = lookup;
            List<Group> groups = analysis.FindGroup((int)AcousticsGroupType.Sound_Matrix);
            Group = (groups != null && groups.Count > 0) ? groups[0] as SoundMatrixGroup : null;
            if (Group == null)
            {
                Group = analysis.CreateGroup((int)AcousticsGroupType.Sound_Matrix) as SoundMatrixGroup;
            }
            martixContent = new MartixContent();
            martixContent.dhCanvas = canvas;
            if (Group != null)
            {
                martixContent.algoritm = Group.MatrixAlgorithm;
            }
        }

        /// <summary>
        /// 读通道文件；文件不存在或不是 MatrixView 写的格式时返回 false
        /// </summary>
        public bool Load(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                return false;
            }
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(filePath);
            }
            catch (XmlException)
            {
                return false;
            }
            XmlNode root = document.SelectSingleNode("Root");
            if (root == null)
            {
                return false;
            }
            XmlNodeList channels = root.SelectNodes("Channel");
            martixContent.InputCount = channels.Count;
            for (int i = 0; i < channels.Count; i++)
            {
                martixContent.ChannelInfoList[i].Load(channels[i]);
            }
            return true;
        }
    }
}
