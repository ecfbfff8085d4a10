using System;
using System.Xml;

namespace Display
{
    /// <summary>
    /// 曲线的显示位置：数据块、屏幕起点和长度（点数与时间）、黄线位置、延迟点数
    /// </summary>
    public class Position : ICloneable
    {
        public const string XML_POSITION = "Position";

        public int BlockIndex;              //当前显示的数据块序号
        public int BlockSize;               //原始数据块的大小
        public long BlockMaxShowSize;       //数据块可显示的最大点数
        public long ScreenStartPos;         //屏幕起始点
        public long ScreenDataCount;        //屏幕显示的点数
        public double ScreenStartTime;      //屏幕起始时间
        public double ScreenTime;           //屏幕显示的时间长度
        public long SampleTime;             //数据块的采样时刻(DateTime.ToBinary)
        public double YellowMarkPos;        //黄线位置
        public bool m_bPositive;            //延迟方向:true为正延迟
        private int m_nDelayCount;          //延迟点数

        /// <summary>屏幕结束点</summary>
        public long ScreenEndPos
        {
            get { return ScreenStartPos + ScreenDataCount; }
        }

        /// <summary>屏幕结束时间</summary>
        public double ScreenEndTime
        {
            get { return ScreenStartTime + ScreenTime; }
        }

        public void SetDelayCount(int nDelayCount)
        {
            m_nDelayCount = nDelayCount;
        }

        /// <summary>带方向的延迟点数，负延迟返回负数</summary>
        public int GetDelayCount()
        {
            return m_bPositive ? m_nDelayCount : -m_nDelayCount;
        }

        /// <summary>把保存的显示点数和起点限制在数据块的最大显示点数之内</summary>
        public void CheckAndChangeShowInfo(long nMaxShowSize)
        {
            if (ScreenDataCount > nMaxShowSize)
                ScreenDataCount = nMaxShowSize;
            if (ScreenStartPos + ScreenDataCount > nMaxShowSize)
                ScreenStartPos = nMaxShowSize - ScreenDataCount;
            if (ScreenStartPos < 0)
                ScreenStartPos = 0;
        }

        /// <summary>使用另一位置的显示段(起点、点数、时间和黄线)</summary>
        public void UseShowPosition(Position pos)
        {
            ScreenStartPos = pos.ScreenStartPos;
            ScreenDataCount = pos.ScreenDataCount;
            ScreenStartTime = pos.ScreenStartTime;
            ScreenTime = pos.ScreenTime;
            YellowMarkPos = pos.YellowMarkPos;
        }

        public void CopyData(Position pos)
        {
            BlockIndex = pos.BlockIndex;
            BlockSize = pos.BlockSize;
            BlockMaxShowSize = pos.BlockMaxShowSize;
            SampleTime = pos.SampleTime;
            m_bPositive = pos.m_bPositive;
            m_nDelayCount = pos.m_nDelayCount;
            UseShowPosition(pos);
        }

        public Position Clone()
        {
            return (Position)MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public void Save(XmlElement node)
        {
            XmlElement newNode = node.OwnerDocument.CreateElement(XML_POSITION);
            ObdeVio.ExtFun.AddChild(newNode, "BlockIndex", BlockIndex);
            ObdeVio.ExtFun.AddChild(newNode, "BlockSize", BlockSize);
            ObdeVio.ExtFun.AddChild(newNode, "BlockMaxShowSize", BlockMaxShowSize);
            ObdeVio.ExtFun.AddChild(newNode, "ScreenStartPos", ScreenStartPos);
            ObdeVio.ExtFun.AddChild(newNode, "ScreenDataCount", ScreenDataCount);
            ObdeVio.ExtFun.AddChild(newNode, "ScreenStartTime", ScreenStartTime);
            ObdeVio.ExtFun.AddChild(newNode, "ScreenTime", ScreenTime);
            ObdeVio.ExtFun.AddChild(newNode, "SampleTime", SampleTime);
            ObdeVio.ExtFun.AddChild(newNode, "YellowMarkPos", YellowMarkPos);
            ObdeVio.ExtFun.AddChild(newNode, "Positive", m_bPositive);
            ObdeVio.ExtFun.AddChild(newNode, "DelayCount", m_nDelayCount);
            node.AppendChild(newNode);
        }

        public void Load(XmlNode node)
        {
            XmlNode posNode = node.SelectSingleNode(XML_POSITION);
            if (posNode == null)
                return;
            ObdeVio.ExtFun.GetValue(posNode, "BlockIndex", ref BlockIndex);
            ObdeVio.ExtFun.GetValue(posNode, "BlockSize", ref BlockSize);
            ObdeVio.ExtFun.GetValue(posNode, "BlockMaxShowSize", ref BlockMaxShowSize);
            ObdeVio.ExtFun.GetValue(posNode, "ScreenStartPos", ref ScreenStartPos);
            ObdeVio.ExtFun.GetValue(posNode, "ScreenDataCount", ref ScreenDataCount);
            ObdeVio.ExtFun.GetValue(posNode, "ScreenStartTime", ref ScreenStartTime);
            ObdeVio.ExtFun.GetValue(posNode, "ScreenTime", ref ScreenTime);
            ObdeVio.ExtFun.GetValue(posNode, "SampleTime", ref SampleTime);
            ObdeVio.ExtFun.GetValue(posNode, "YellowMarkPos", ref YellowMarkPos);
            ObdeVio.ExtFun.GetValue(posNode, "Positive", ref m_bPositive);
            ObdeVio.ExtFun.GetValue(posNode, "DelayCount", ref m_nDelayCount);
        }
    }
}
