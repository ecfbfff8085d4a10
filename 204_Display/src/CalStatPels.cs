/*
 * Builds the text of the statistics box and works out its size and offset. The title (text 2014)
 * and one "name:value" row per enabled stat item go into m_PelsPosition.m_vecStatValue and a local
 * list. That list is measured with a Graphics from m_hWnd, the title in m_lfInfoTitle and the rows
 * in m_lfStat, to set m_nStatWidth and m_nStatHeight. A box left with only its title is emptied
 * and given zero size.
 */
#define DEBUG
#define TRACE

using System;
using System.Collections.Generic;
using System.Drawing;

namespace Display
{
    /// <summary>
    /// 存储统计数据的类，用于计算统计数据的位置
    /// </summary>
    public class CalStatPels
    {
        /// <summary>
        /// /信息共享区类
        /// </summary>
        public Information m_Information;
        /// <summary>
        /// ///条件共享区类
        /// </summary>
        public Condition m_Condition;
        /// <summary>
        /// /共享区类
        /// </summary>
        public MiddleData m_MiddleData;
        /// <summary>
        /// /图形属性参数区
        /// </summary>
        public GraphAttribute m_Graph;
        /// <summary>
        /// /曲线位置区类
        /// </summary>
        public PelsPosition m_PelsPosition;
        /// <summary>
        ///单线或是增量条区域
        /// </summary>
        public SingleLineArea m_LineArea;
        /// <summary>
        /// 绘图区域的句柄，通过该句柄来设置Graphics
        /// </summary>
        public IntPtr m_hWnd;
        /// <summary>
        /// 计算统计数据在屏幕显示的水平，垂直位置
        /// </summary>
        public void CalStatPelsData()
        {
            string str1, str2;
            List<string> listStr;
            int size, index;
            string strOut1, strOut2, strOut3;
            Graphics pDc;
            int nTitleWidth, nTitleHeight;
            int nMaxHWidth, nMaxVHeigth;
            Size szTemp;

            // The title goes into both m_vecStatValue and listStr, so index 0 of each is always
            // the title.
            m_PelsPosition.m_vecStatValue.Clear();
            m_PelsPosition.m_vecStatValue.Add(ObdeVio.MultiLanguage.GetText(2014));

            str1 = "";
            str2 = "";
            str1 = string.Format("{0:d}", m_Condition.m_nDigitsY);
            // With m_nDigitsY = 2, the row format becomes "{0}:{1:f2}", so a value of 3.14159
            // prints as "Name:3.14".
            str1 = "{1:f" + str1 + "}";

            str2 = string.Format("{0:d}", m_Condition.m_nDigitsX);
            str2 = "{1:f" + str2 + "}";

            listStr = new List<string>();
            listStr.Add(ObdeVio.MultiLanguage.GetText(2014));
            // size counts display rows, starting at 1 for the title, and can exceed listStr.Count
            // when rows are reserved without text.
            size = 1;
            // In direction mode only items 0, 1 and 5 are offered, each still gated by its
            // m_bStatItem flag.
            if (m_PelsPosition.m_bDirection == true)
            {
                index = 0;
                if (m_Condition.m_bStatItem[index])
                {
                    strOut1 = string.Format("{0}:" + str1,
                        ViewDefine.StatItemName[index],
                        m_Information.m_fltStatValue[index]);
                    listStr.Add(strOut1);
                    m_PelsPosition.m_vecStatValue.Add(strOut1);
                    size++;
                }
                index = 1;
                if (m_Condition.m_bStatItem[index])
                {
                    strOut1 = string.Format("{0}:" + str1,
                        ViewDefine.StatItemName[index],
                        m_Information.m_fltStatValue[index]);
                    listStr.Add(strOut1);
                    m_PelsPosition.m_vecStatValue.Add(strOut1);
                    size++;
                }
                index = 5;
                if (m_Condition.m_bStatItem[index])
                {
                    strOut1 = string.Format("{0}:" + str1,
                        ViewDefine.StatItemName[index],
                        m_Information.m_fltStatValue[index]);
                    listStr.Add(strOut1);
                    m_PelsPosition.m_vecStatValue.Add(strOut1);
                    size++;
                }
            }
            else
            {
                // m_bStatItem and m_fltStatValue must be at least as long as
                // ViewDefine.StatItemName.
                for (index = 0; index < ViewDefine.StatItemName.Length; index++)
                {
                    if (m_Condition.m_bStatItem[index] != true)
                    {
                        continue;
                    }

                    strOut3 = string.Format("{0}:" + str1,
                                                ViewDefine.StatItemName[index],
                                                m_Information.m_fltStatValue[index]);

                    listStr.Add(strOut3);
                    m_PelsPosition.m_vecStatValue.Add(strOut3);
                    size++;
                }

                // When lines are not detached, size grows by m_nTotalLine without adding text,
                // which reserves one row per line in the height. When they are detached, a single
                // row showing half of stat value 5 is added instead.
                if (m_Condition.m_bStatItem[16] == true)
                {
                    if (m_MiddleData.m_bLineDetach == false)
                    {
                        size += m_MiddleData.m_nTotalLine;
                    }
                    else
                    {
                        //表示　分离或非分离模式 ，这两种模式统计数据不一样
                        strOut2 = string.Format("{0}:" + str1,
                            ObdeVio.MultiLanguage.GetText(2015),
                            m_Information.m_fltStatValue[5] / 2.0);

                        listStr.Add(strOut2);
                        m_PelsPosition.m_vecStatValue.Add(strOut2);
                        size++;
                    }
                }
            }

            pDc = Graphics.FromHwnd(m_hWnd);
            if (pDc == null)
            {
                return;
            }
            nMaxHWidth = 0;
            nMaxVHeigth = 0;  //nMaxHWidth为这组字符串显示时的最大宽度，nMaxVHeigth为最大高度
            szTemp = pDc.MeasureString(listStr[0], m_Graph.m_lfInfoTitle).ToSize();
            nTitleWidth = szTemp.Width;
            nTitleHeight = szTemp.Height;
            for (index = 1; index < listStr.Count; index++)
            {
                szTemp = pDc.MeasureString(listStr[index], m_Graph.m_lfStat).ToSize();

                nMaxHWidth = Math.Max(szTemp.Width, nMaxHWidth);
                nMaxVHeigth = Math.Max(szTemp.Height, nMaxVHeigth);
            }
            m_PelsPosition.m_nStatWidth = Math.Max(nTitleWidth, nMaxHWidth) + 10;
            // Example: a 20 px title and 16 px rows with size 4 give a height of 20 + 3*16 = 68.
            // The width is the wider of the title and the widest row, plus 10.
            m_PelsPosition.m_nStatHeight = nTitleHeight + nMaxVHeigth * (size - 1);

            if (m_PelsPosition.m_bNeedCalStatPos == true)
            {
                // The offset is relative to the top-left of m_SingleRect. With m_FrtPoint.X 500,
                // Left 50 and width 120, X = 227, which puts the box's right edge 103 px left of
                // m_FrtPoint.
                m_PelsPosition.m_ipStatDisValue.X =
                    m_LineArea.m_FrtPoint.X - m_LineArea.m_SingleRect.Left -
                    m_PelsPosition.m_nStatWidth - 103;

                m_PelsPosition.m_ipStatDisValue.Y =
                    m_LineArea.m_FrtPoint.Y - m_LineArea.m_SingleRect.Top;
            }

            // Only the title means no text rows, so the strings and size are cleared, even if rows
            // were reserved; the offset set above is kept.
            if (listStr.Count == 1)
            {
                m_PelsPosition.m_vecStatValue.Clear();
                m_PelsPosition.m_nStatWidth = 0;
                m_PelsPosition.m_nStatHeight = 0;
            }

            pDc.Dispose();
        }
    }
}
