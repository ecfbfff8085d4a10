/*
 * Shared chart helpers: a version string, loading a saved chart layout from XML, switching a
 * signal line off in a hosted control, and deciding when to read a fresh block of buffered signal
 * data. LoadDataForCommonChat also builds a text table from the layout's stored line data and
 * returns it. ProcessData updates yData and lastPosition by ref and returns whether new data was
 * read.
 */
using System;
using System.Xml;
using ObdeVio;
using Display;
using System.Windows;
using Algorithm;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Text;

namespace ViewControl
{
    public class ViewUtil
    {
        /// <summary>
        /// 获得版本信息
        /// </summary>
        /// <returns></returns>
        public static string GetVersion()
        {
            // A custom version string takes precedence over the assembly version.
            if (AuthQuery.IsCustomVersion)
            {
                return AuthQuery.CustomVersion;
            }
            Version v = System.Windows.Application.ResourceAssembly.GetName().Version;
            return v.ToString();
        }

        /// <summary>
        /// 公用的LoadData
        /// </summary>
        /// <param name="xml">选项布局</param>
        /// <param name="clientRectangle">坐标系</param>
        /// <param name="chat">Chat</param>
        /// <param name="id">标题的StringID</param>
        /// <param name="IsProjectChat">是否工程图形</param>
        /// <returns></returns>
        public static string LoadDataForCommonChat(string xml, Rectangle clientRectangle, Chat chat, int id, bool IsProjectChat, string fileName, bool isBigData)
        {
            if (null == chat)
            {
                return "";
            }
            // The document's first child is the layout node; the "//" queries below still search
            // the whole document.
            XmlNode node = ObdeVio.ExtFun.ToXmlDoc(xml).FirstChild;
            string strTable = "";
            // Three table sources in order: X and Y lists when X is non-empty give a tab table;
            // with no Y node, the LineJumpData text or empty; otherwise the raw Y text.
            if (node.SelectSingleNode("//LineSourceDataX") != null && node.SelectSingleNode("//LineSourceDataX").InnerText != "")
            {
                StringBuilder sbData = new StringBuilder();
                // Values pair by index, so X "1,2" and Y "5,6" give rows "1\t\t5" and "2\t\t6"
                // after the title row; Y needs at least as many entries as X.
                string[] strX = node.SelectSingleNode("//LineSourceDataX").InnerText.Split(',');
                string[] strY = node.SelectSingleNode("//LineSourceDataY").InnerText.Split(',');
                // The title text gets "\t\t\t" as {0} and "\r\n" as {1}.
                sbData.AppendFormat(MultiLanguage.GetText((int)CommonString.Common.StringID.TABLE_TITLE), "\t\t\t", "\r\n");
                for (int i = 0; i < strX.Length; i++)
                {
                    sbData.AppendFormat("{0}\t\t{1}\r\n", strX[i], strY[i]);
                }
                strX = null;
                strY = null;
                strTable = sbData.ToString();
                sbData = null;
            }
            else if (node.SelectSingleNode("//LineSourceDataY") == null)
            {
                if (null == node.SelectSingleNode("//LineJumpData"))
                {
                    strTable = "";
                }
                else
                {
                    strTable = node.SelectSingleNode("//LineJumpData").InnerText;
                }
            }
            else
            {
                strTable = node.SelectSingleNode("//LineSourceDataY").InnerText;
            }
            chat.LoadLayOut(node);
            if (isBigData)
            {
                chat.LoadWordData(fileName);
            }
            node = null;
            // m_bUseUserColor is forced true only while the default style is applied, then
            // restored to its earlier value.
            bool flag = MiddleData.m_bUseUserColor;
            MiddleData.m_bUseUserColor = true;
            Common.ChartStyleParamSet style = new Common.ChartStyleParamSet();
            style.SetStyle(CHART_STYLE.DEFAULT, true);
            chat.SetStyleParam(style.GetStyle());
            chat.ReSetStyleParam();
            style = null;
            MiddleData.m_bUseUserColor = flag;
            // A project chart keeps the title set during loading.
            if (!IsProjectChat)
            {
                chat.m_strTitle = MultiLanguage.GetText(id);
            }
            // The client rectangle is sent before the axis scale and show-range commands.
            Command cmd = new Command((int)E_COMMAND_ENUM.eViewSetRect);
            cmd.m_wParam = clientRectangle;
            chat.ReceiveOperateID(cmd);
            chat.SendCmd((int)E_PROPERTY_COMMAND_ENUM.ePSetXAxisScaleType, SCALE_TYPE.CHART_SCALE_DEVIATION);
            //!!!设置预览
            chat.SendCmd((int)E_SET_PROPERTY_COMMAND_ENUM.eSetShowRange, false);

            return strTable;
        }

        /// <summary>
        /// 关闭某个通道线
        /// </summary>
        /// <param name="runSN"></param>
        /// <param name="signal"></param>
        /// <param name="wnd">外壳的Handle</param>
        public static void SetSignalOff(string runSN,Signal signal, IntPtr wnd)
        {
            SignalInfo si = new SignalInfo(null);
            si.RunSerialNumber = runSN;
            si.SerialNumber = signal.GetSerialNumber();
            si.SignalType = signal.GetSignalType();
            // The handle is resolved to a WinForms control; nothing happens unless it is a
            // CommonControl.
            CommonControl ctrl = Control.FromHandle(wnd) as CommonControl;
            if (null != ctrl)
            {
                ctrl.ChangeSelectLine(si);
                ctrl.GetSelectSignal();
            }
        }
        /// <summary>
        /// 处理data
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="statType"></param>
        /// <param name="intervalTime"></param>
        /// <param name="yData"></param>
        /// <param name="lastPosition"></param>
        /// <returns></returns>
        public static bool ProcessData(Signal signal, int statType, double intervalTime, ref float[] yData, ref long lastPosition)
        {
            bool isUpdate = false;
            int instantIndex = signal.GetBufferIntantIndex();
            long endPos = signal.GetSerialBufferEndPos();
            float[] preYData = null;
            // Stat type 0 reads from position endPos - 1 with count 1 on every call and always
            // reports an update.
            if (statType == 0)     //实值
            {
                signal.ReadSerialDataFromBuffer(instantIndex, endPos - 1, 1, ref yData, ref preYData);
                isUpdate = true;
            }
            else
            {
                List<DATAPOS> dataRange = signal.GetBufferDataRange();
                if (null == dataRange || dataRange.Count == 0)
                {
                    return isUpdate;
                }
                DATAPOS last = dataRange[dataRange.Count - 1];
                dataRange = null;

                //默认是250ms，如果不是，用intervalTime，如果更大，则为1ms
                long sampleGap = 0;
                // Gap in samples: an interval of one sample period or less gives 1, otherwise
                // interval times frequency truncated, so 0.25 s at 1000 Hz gives 250; a
                // non-positive interval uses the last block's nPerDataCount.
                if (intervalTime > 0)
                {
                    if (intervalTime <= 1f / signal.GetSampleFreq())
                    {
                        sampleGap = 1;
                    }
                    else
                    {
                        sampleGap = (int)(intervalTime * signal.GetSampleFreq());
                    }
                }
                else
                {
                    sampleGap = last.nPerDataCount;
                }
                // Clamps lastPosition when it lies past the buffer end, so the difference below is
                // never negative.
                if (lastPosition > endPos)
                {
                    lastPosition = endPos;
                }

                //获得数据块
                //进度>0.25秒 
                if (endPos - lastPosition >= sampleGap)
                {
                    //需要这样处理，因为和CACHE刷新时间不协调，会出现一块一块的情况
                    lastPosition = endPos;       //按照时间间隔获取
                    // If the last block holds at least sampleGap samples, the sampleGap samples
                    // ending at endPos are read (endPos 1000 and gap 250 read 250 from 750);
                    // otherwise the whole last block is read from nTotalDataPos.
                    if (last.nPerDataCount >= sampleGap)
                    {
                        signal.ReadSerialDataFromBuffer(instantIndex, lastPosition - sampleGap, sampleGap, ref yData, ref preYData);
                    }
                    else
                    {
                        signal.ReadSerialDataFromBuffer(instantIndex, last.nTotalDataPos, last.nPerDataCount, ref yData, ref preYData);
                    }
                    isUpdate = true;
                }
            }
            preYData = null;
            return isUpdate;
        }
    }
}
