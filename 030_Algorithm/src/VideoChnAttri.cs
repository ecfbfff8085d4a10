using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 视频信号属性：分辨率、帧率和压缩方式（由视频设置界面修改）
    /// </summary>
    public class VideoChnAttri : HardChnAttri
    {
        public int m_nWidth;
        public int m_nHeight;
        public int m_nFrameRate;
        public string m_strCompress = "";

        public override void SaveSignalAttri(XmlElement node)
        {
            base.SaveSignalAttri(node);
            ExtFun.AddChild(node, "Width", m_nWidth);
            ExtFun.AddChild(node, "Height", m_nHeight);
            ExtFun.AddChild(node, "FrameRate", m_nFrameRate);
            ExtFun.AddChild(node, "Compress", m_strCompress);
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            base.LoadSignalAttri(node);
            ExtFun.GetValue(node, "Width", ref m_nWidth);
            ExtFun.GetValue(node, "Height", ref m_nHeight);
            ExtFun.GetValue(node, "FrameRate", ref m_nFrameRate);
            ExtFun.GetValue(node, "Compress", ref m_strCompress);
        }
    }
}
