/*
 * Holds the X and Y axis data conditions and a Position for one plotted origin, and works out
 * where the visible screen window starts. CheckNeedNextScreen compares the Y axis buffer's current
 * index and end position with the Position's block index and screen range. SetStartPos turns a
 * last data position into ScreenStartTime by dividing a sample index by the Y axis sample
 * frequency. CopyData, MakePositionSame, Save and Load move this state between instances or to and
 * from XML, and Save writes X then Y axis child elements before the Position.
 */
using System.Collections.Generic;
using System.Xml;

using Algorithm;

namespace Display
{
    public class OriginDataCondition
    {
        #region 变量定义
        public const string XML_ORIGINDATACONDITION = "OriginDataCondition";

        public AxisDataCondition m_XAxisDataCondition;
        public AxisDataCondition m_YAxisDataCondition;
        public Position m_Position;
        #endregion

        #region 初始化函数
        public OriginDataCondition()
        {
            m_XAxisDataCondition = new AxisDataCondition();
            m_YAxisDataCondition = new AxisDataCondition();
            m_Position = new Position();
        }
        #endregion

        #region Public公共函数
        /**
         * @brief  判断指定信号是否含有信号
         */
        public bool IsExistSignal(Signal signal)
        {
            // A signal counts as present when either axis matches it, with X checked first.
            if (m_XAxisDataCondition.IsSameSignal(signal))
                return true;

            if (m_YAxisDataCondition.IsSameSignal(signal))
                return true;

            return false;
        }

        /**
         *  @brief  检查是否需要切换屏
         */
        public bool CheckNeedNextScreen(out int nBufferIndex, out long BufferEndPos)
        {
            long PosEnd;
            bool bResult;

            // Both out values are zeroed first so the early return below still leaves them
            // defined.
            nBufferIndex = 0;
            BufferEndPos = 0;
            // Only time-series Y data can call for another screen; any other kind returns false
            // with zero outputs.
            if (m_YAxisDataCondition.IsTimeSerial() == false)
                return false;

            int nIndex = m_Position.BlockIndex;
            PosEnd = m_Position.ScreenEndPos;
            nBufferIndex = m_YAxisDataCondition.GetBufferInstantIndex();
            BufferEndPos = m_YAxisDataCondition.GetSerialEndPos();

            // Any of three checks sets the flag: buffer end past the screen end, buffer end before
            // the screen start, or a changed block index. With screen end 999 and buffer end 1200,
            // the first check fires.
            bResult = false;
            if (PosEnd < BufferEndPos)
                bResult = true;

            if (BufferEndPos < m_Position.ScreenStartPos)
                bResult = true;

            if (nBufferIndex != nIndex)
            {
                bResult = true;
                // On a block change the caller gets 0 instead of the end position read above.
                BufferEndPos = 0;
            }

            return bResult;
        }

        /**
         *  @biref  设置开始位置坐标值
         */
        public void SetStartPos(long DataLastPos)
        {
            bool bAllDataReceive;
            int dataPointCount;
            long beginTimePoint;
            long interval;
            long endTimePoint;

            bAllDataReceive = m_YAxisDataCondition.IsAllDataReceive();
            dataPointCount = m_YAxisDataCondition.GetMaxContinueDataCount();

            // Once all data has arrived, or for a statistical series, the start snaps down to a
            // multiple of the screen width. With DataLastPos 2500 and ScreenDataCount 1000,
            // beginTimePoint is 2000.
            if (bAllDataReceive || m_YAxisDataCondition.IsStatSerial())
            {
                interval = this.m_Position.ScreenDataCount;
                beginTimePoint = DataLastPos / interval * interval;

                // Continuous sampling keeps the snapped start and skips the clamp to the block's
                // show size.
                if (m_YAxisDataCondition.m_bContinueSample)
                {
                    m_Position.ScreenStartTime = beginTimePoint / m_YAxisDataCondition.m_fltSampleFreq;
                    return;
                }

                // A window that would run past BlockMaxShowSize is slid back to end there: size
                // 2300 and start 2000 become start 1300. If the block is narrower than one screen,
                // the start goes to 0 and ScreenTime shrinks to the block's length.
                endTimePoint = beginTimePoint + interval;
                if (endTimePoint >= m_Position.BlockMaxShowSize)
                {
                    endTimePoint = m_Position.BlockMaxShowSize;
                    beginTimePoint = endTimePoint - interval;
                    if (beginTimePoint <= 0)
                    {
                        beginTimePoint = 0;
                        m_Position.ScreenTime = m_Position.BlockMaxShowSize / m_YAxisDataCondition.m_fltSampleFreq;
                    }
                }

                m_Position.ScreenStartTime = beginTimePoint / m_YAxisDataCondition.m_fltSampleFreq;
                return;
            }

            // Otherwise the start aligns to the Y axis's maximum continuous count. An exact
            // multiple shows the last full block: 3000 with count 1000 gives blockCount 2 and
            // start 2000, and 0 stays at 0.
            long blockCount = DataLastPos / dataPointCount;
            beginTimePoint = 0;

            if (DataLastPos % dataPointCount == 0)
            {
                blockCount--;
                if (blockCount < 0)
                    blockCount = 0;

                beginTimePoint = blockCount * dataPointCount;
            }
            else
            {
                // Off a boundary, the buffer's last segments decide. A single segment longer than
                // the count shows its final dataPointCount points, so start 500 with 1500 points
                // and count 1000 gives 1000. An empty list leaves the start at 0.
                List<DATAPOS> posSegs = m_YAxisDataCondition.GetBufferLastTwoDataRange();
                if (posSegs.Count == 1 && posSegs[0].nPerDataCount > dataPointCount)
                {
                    beginTimePoint = posSegs[0].nTotalDataPos + posSegs[0].nPerDataCount - dataPointCount;
                    if (beginTimePoint < 0)
                        beginTimePoint = 0;
                }
                else if (posSegs.Count >= 1)
                {
                    if (posSegs[0].nPerDataCount == dataPointCount)
                    {
                        beginTimePoint = posSegs[0].nTotalDataPos;
                    }
                    else
                    {
                        beginTimePoint = posSegs[posSegs.Count - 1].nTotalDataPos;
                    }
                }
            }

            m_Position.ScreenStartTime = beginTimePoint / m_YAxisDataCondition.m_fltSampleFreq;
        }
        #endregion

        #region 状态复制
        public void CopyData(OriginDataCondition origin)
        {
            // Copying from itself returns early, so the parts are never copied onto themselves.
            if (this == origin)
                return;

            m_XAxisDataCondition.CopyData(origin.m_XAxisDataCondition);
            m_YAxisDataCondition.CopyData(origin.m_YAxisDataCondition);

            m_Position.CopyData(origin.m_Position);
        }
        #endregion

        #region 状态保存和读取
        /**
         *  @brief  Position数据赋值
         */
        public void MakePositionSame(Position pos, bool bBlockData)
        {
            m_Position.ScreenStartTime = pos.ScreenStartTime;
            m_Position.ScreenTime = pos.ScreenTime;

            // Only block data also takes the sample count and start position.
            if (bBlockData)
            {
                m_Position.ScreenDataCount = pos.ScreenDataCount;
                m_Position.ScreenStartPos = pos.ScreenStartPos;
            }
        }

        /**
         *  @brief  保存状态值
         */
        public void Save(XmlElement node, ReplaceOnlineSignalInfo replaceInfo, bool bWordSave)
        {
            XmlElement newNode = null;

            // Each axis gets its own child element, told apart by the AxisType attribute that Load
            // reads back.
            newNode = node.OwnerDocument.CreateElement("AxisDataCondition");
            newNode.SetAttribute("AxisType", "X");
            m_XAxisDataCondition.Save(newNode, replaceInfo, bWordSave);
            node.AppendChild(newNode);

            newNode = node.OwnerDocument.CreateElement("AxisDataCondition");
            newNode.SetAttribute("AxisType", "Y");
            m_YAxisDataCondition.Save(newNode, replaceInfo, bWordSave);
            node.AppendChild(newNode);

            m_Position.Save(node);
        }

        /**
         *  @brief  读取状态值
         */
        public bool Load(XmlNode node, IFindSignal findsignal, ISignalInfoQuery signalinfoquery)
        {
            int i;
            XmlNodeList itemNodeList;
            bool bResult = true;
            XmlNode attrNode;

            itemNodeList = node.SelectNodes("AxisDataCondition");
            for (i = 0; i < itemNodeList.Count; i ++)
            {
                // Children without AxisType, or with any other value, are skipped.
                attrNode = itemNodeList[i].Attributes.GetNamedItem("AxisType");

                if (attrNode == null)
                    continue;

                // The result comes only from a Y element's load, and it stays true when no Y
                // element exists.
                if (attrNode.InnerText == "X")
                    m_XAxisDataCondition.Load(itemNodeList[i], findsignal, signalinfoquery);
                else if (attrNode.InnerText == "Y")
                    bResult = m_YAxisDataCondition.Load(itemNodeList[i], findsignal, signalinfoquery);
            }

            m_Position.Load(node);
            return bResult;
        }
        #endregion
    }
}
