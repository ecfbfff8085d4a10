/*
 * Reads threshold curves for each channel from an Excel sheet, and saves them to and loads them
 * from an XML layout. Read fills m_lstItem, FindThresholdItem looks up a curve by channel name,
 * and SaveLayOut and LoadLayOut write and read one ThresholdItem element per curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;
using MSOffice;


namespace ViewControl
{
    public class ThresholdFile
    {
        public const string Xml_ThresholdFile = "ThresholdFile";

        private List<ThresholdItem> m_lstItem;

        public ThresholdFile()
        {
            m_lstItem = new List<ThresholdItem>();
        }

        /// <summary>
        /// Expects channel names in column 1 from row 3 on, followed by (level, value) column
        /// pairs. Any exception is swallowed and leaves the items read so far. In every case the
        /// workbook is closed and hideTip runs.
        /// </summary>
        public void Read(Action<string, bool> showTip, Action hideTip, string filePath)
        {
            // Clearing first keeps a new read from mixing with curves from an earlier file.
            m_lstItem.Clear();
            try
            {
                if (showTip != null)
                {
                    showTip(MultiLanguage.GetText(34529), false);
                }

                if(MSExcel.Open(filePath))
                {
                    int rowCount = 0;
                    int columnCount = 0;

                    MSExcel.GetUsedRange(ref rowCount, ref columnCount);

                    // Counts the column pairs after the name column. For example, 7 used columns
                    // give (7-1)/2 = 3 pairs. At least 2 pairs and 3 rows are needed.
                    int valueColumnCount = (columnCount-1)/2;
                    if(rowCount>=3&&valueColumnCount>=2)
                    {
                        // Number of data rows below the first two rows. For example, 12 used rows
                        // give 10.
                        int validColumnCount = rowCount - 2;

                        string[,]channelArray = MSExcel.GetRangeValue(3,1, validColumnCount,columnCount);
                        if(channelArray!=null&&channelArray.Length>0)
                        {
                            for(int index= 0; index<validColumnCount;++index)
                            {
                                //通道
                                string channelName = channelArray[index, 0];
                                if (!string.IsNullOrEmpty(channelName))
                                {
                                    List<LevelItem> lstLevelItem = new List<LevelItem>();
                                    //Level 2 ,3 , 4....
                                    for (int valueColumn = 0; valueColumn < valueColumnCount; ++valueColumn)
                                    {

                                        //0 - 1 - 2  level value
                                        //  3- 4          level value
                                        //  5- 6           level vlaue

                                        float level = (float)ObdeVio.ExtFun.ToFloat(channelArray[index, 1 + valueColumn * 2]);
                                        float value = (float)ObdeVio.ExtFun.ToFloat(channelArray[index, 2 + valueColumn * 2]);
                                        // Only levels from 0 to 100 are kept.
                                        if (level >= 0 && level <= 100)
                                        {
                                            bool isNeedAdd = false;
                                            if (lstLevelItem.Count == 0)
                                            {
                                                isNeedAdd = true;
                                            }
                                            else
                                            {
                                                LevelItem lastItem = lstLevelItem[lstLevelItem.Count - 1];

                                                // A point is kept only if its level is above the
                                                // last kept one. This keeps levels strictly rising
                                                // and drops repeats and out-of-order points.
                                                if (level > lastItem.Level)
                                                {
                                                    isNeedAdd = true;
                                                }
                                            }

                                            if (isNeedAdd)
                                            {
                                                lstLevelItem.Add(new LevelItem(level, value));
                                            }
                                        }
                                    }

                                    // A curve needs at least two points, and a channel with fewer
                                    // is left out.
                                    if (lstLevelItem.Count >= 2)
                                    {
                                        ThresholdItem thresholdItem = new ThresholdItem(channelName, lstLevelItem.ToArray());
                                        m_lstItem.Add(thresholdItem);
                                    }
                                }
                               
                            }
                        }
                    }

                   
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even when Open fails or an exception was swallowed.
                MSExcel.Close();
                if (hideTip != null)
                {
                    hideTip();
                }
            }

        }

        /// <summary>
        /// 加载阈值文件；读到阈值曲线时调用onLoaded，使已有的bar取新阈值
        /// </summary>
        public bool LoadKeyValue(string filePath, Action onLoaded)
        {
            // Reads without tip callbacks. onLoaded runs only when at least one channel gave a
            // curve.
            Read(null, null, filePath);
            if (m_lstItem.Count == 0)
            {
                return false;
            }
            if (onLoaded != null)
            {
                onLoaded();
            }
            return true;
        }

        /// <summary>
        /// Returns the first item whose name matches exactly, case included. On a miss it returns
        /// false with an empty name and null LevelItems.
        /// </summary>
        public bool FindThresholdItem(string channelName,out  ThresholdItem findItem)
        {
            findItem =new ThresholdItem("",null);
            bool result = false;
            foreach(var item in m_lstItem)
            {
                if(item.ChannelName == channelName)
                {
                    result = true;
                    findItem = item;
                    break;
                }
            }

            return result;
        }

        public void SaveLayOut(XmlElement element)
        {
            foreach(var thresholdItem in m_lstItem)
            {
                XmlElement thresholdItemElement = element.OwnerDocument.CreateElement(ThresholdItem.Xml_ThresholdItem);
                thresholdItem.SaveLayOut(thresholdItemElement);
                element.AppendChild(thresholdItemElement);
            }
        }

        /// <summary>
        /// Replaces the current list with one item for each ThresholdItem child element.
        /// </summary>
        public void LoadLayOut(XmlNode node)
        {
            m_lstItem.Clear();
            XmlNodeList nodeList = node.SelectNodes(ThresholdItem.Xml_ThresholdItem);
            if (nodeList != null && nodeList.Count > 0)
            {
                for (int index = 0; index < nodeList.Count; ++index)
                {
                    ThresholdItem item = new ThresholdItem();
                    item.LoadLayOut(nodeList[index]);
                    m_lstItem.Add(item);
                }
            }
        }
    }
}
