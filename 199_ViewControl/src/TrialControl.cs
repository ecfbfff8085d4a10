/*
 * WPF control that shows TrialGlobal's main panel and ties it to the sampling lifecycle and to
 * layout saving. Init must run before sampling. It links the view, controller, analysis flag,
 * preview and supported signal types into TrialGlobal, calls its Init, and passes the same
 * TrialGlobal to a TrialChat. In live mode PrepareSample rebuilds the UI when the displayed signal
 * set has changed or a fresh save starts. EndSample and CloseChat stop and release TrialGlobal.
 * SaveLayOut writes a timestamped live-layout file path into the layout XML, and LoadLayOut reads
 * it back to rebuild the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing.Printing;

using System.Xml;

using Display;
using Algorithm;

using ObdeVio;
using CommonInterface;
using AnalysisInterface;


using DrawingForm = System.Drawing;


using System.Windows;
using System.Windows.Controls;

using System.Windows.Media;
using System.Windows.Ink;
using Channel;

using System.Windows.Markup;
using System.Runtime.CompilerServices;
using Window = System.Windows.Window;
using WindowsForms = System.Windows.Forms;

namespace ViewControl
{
    public class TrialControl : WpfControl
    {
        /// <summary>
        /// 保存布局时，保存实时采集的布局文件路径的字段名
        /// </summary>
        private const string Xml_TrialChatFilePath = "TrialChatFilePath";


        /// <summary>
        /// 快速曲线显示的数据管理类
        /// </summary>
        private TrialGlobal m_StaticGlobal;

        /// <summary>
        /// Displayed signal names captured at the last UI rebuild; IsSignalListChanged compares
        /// against this baseline.
        /// </summary>
        private List<string> m_LastSignalName;

        public TrialControl()
        {
            m_StaticGlobal = new TrialGlobal();

            this.Content = m_StaticGlobal.m_MainPanel;

            m_LastSignalName = new List<string>(); ;
        }

        public void Init(TrialView staticView)
        {
            staticView.m_StaticGlobal = m_StaticGlobal;
            m_StaticGlobal.m_StaticView = staticView;

            m_StaticGlobal.m_MainController = this.m_MainController;
            m_StaticGlobal.m_IsAnalysis = this.m_IsAnalysis;
            m_StaticGlobal.m_DataPreView = this.m_DataPreView;
            // The supported types are copied with ToList, so TrialGlobal gets its own list; a null
            // set becomes an empty list.
            if (m_MathMethod.SupportSignalType == null)
            {
                m_StaticGlobal.SupportSignalType = new List<int>();
            }
            else
            {
                m_StaticGlobal.SupportSignalType = m_MathMethod.SupportSignalType.ToList();
            }

            // TrialGlobal builds its channel structures here, so the fields set above must already
            // be in place.
            m_StaticGlobal.Init();//在执行后创建channel结构体

            Chat TempChat = GetChat();
            if (TempChat is TrialChat)
            {
                (TempChat as TrialChat).m_StaticGlobal = m_StaticGlobal;
            }
        }

        /// <summary>
        /// 开始数据采集前的准备工作
        /// </summary>
        /// <param name="sampleinfo"></param>
        public override bool PrepareSample(Sample_Info sampleinfo)
        {
            bool bRet = base.PrepareSample(sampleinfo);

            if (m_IsAnalysis == false)
            {
                bool bSignalChanged = IsSignalListChanged();
                // A fresh save is one that saves data without keeping the previous sample.
                bool bSaveFile = (sampleinfo.m_IsSaveData && !sampleinfo.m_IsKeepSample);

                if (bSignalChanged || bSaveFile)
                {
                    if (bSaveFile)
                    {
                        // Deletes the old live layout file before the rebuild when a fresh save
                        // starts.
                        m_StaticGlobal.DeleteLayOutFile();
                    }
                    // Takes the new baseline from the names shown before the rebuild; the next
                    // PrepareSample compares against it.
                    m_StaticGlobal.GetDisplaySignalName(ref m_LastSignalName);
                    m_StaticGlobal.ClearBufferData();
                    m_StaticGlobal.LoadUI(false, "");
                }
            }

            // Runs in both live and analysis mode: storing is on only while sampling with saving
            // on.
            m_StaticGlobal.SetIsStoringData(sampleinfo.m_IsSampling && sampleinfo.m_IsSaveData);

            return bRet;
        }

        private bool IsSignalListChanged()
        {
            List<string> lstSignalName = new List<string>();
            m_StaticGlobal.GetDisplaySignalName(ref lstSignalName);

            bool bChanged = false;

            // Checks the count first, then whether each old name is still present. Order is
            // ignored: [A,B] against [B,A] counts as unchanged, and so does [A,A] against [A,B].
            if (m_LastSignalName.Count != lstSignalName.Count)
            {
                bChanged = true;
            }
            else
            {
                for (int i = 0; i < m_LastSignalName.Count; i++)
                {
                    if (lstSignalName.Contains(m_LastSignalName[i]) == false)
                    {
                        bChanged = true;
                        break;
                    }
                }
            }
            return bChanged;
        }

        public override bool EndSample()
        {
            bool bRet = base.EndSample();
            m_StaticGlobal.CheckIsStoringData();
            m_StaticGlobal.StopBottomTableDingShiTimer();
            return bRet;
        }

        /// <summary>
        /// 停止采样后关闭通道，关闭通道时释放资源
        /// </summary>
        public override void CloseChat()
        {
            // TrialGlobal is disposed before the base closes the chat.
            m_StaticGlobal.Dispose();
            base.CloseChat();
        }

        #region 布局文件管理
        /// <summary>
        /// Returns the first free name: if "x.txt" exists it tries "x-1.txt", then "x-2.txt", and
        /// so on.
        /// </summary>
        private static string GetFilePath(string folderPath, string fileName, string suffix)
        {
            string path = System.IO.Path.Combine(folderPath, fileName + suffix);

            int count = 1;
            while (System.IO.File.Exists(path))
            {
                path = System.IO.Path.Combine(folderPath, fileName + "-" + count.ToString() + suffix);
                count++;
            }
            return path;
        }

        /// <summary>
        /// 保存布局时，记录实时采集数据保存布局文件的路径
        /// </summary>
        /// <param name="element"></param>
        /// <param name="containerHeight"></param>
        /// <param name="containerWidth"></param>
        /// <param name="replaceInfo"></param>
        public override void SaveLayOut(System.Xml.XmlElement element, int containerHeight, int containerWidth, ReplaceOnlineSignalInfo replaceInfo)
        {
            base.SaveLayOut(element, containerHeight, containerWidth, replaceInfo);

            if (m_IsAnalysis == false)//实时采集界面保存文件时将实时采集的无效数据删除，并重建实时采集的布局文件
            {
                // The file name is the current time to the second; GetFilePath adds a counter if
                // two saves fall in the same second.
                string fileRealTimePath = GetFilePath(TrialGlobal.LayOutFileRootFolder, DateTime.Now.ToString("yyyyMMddHHmmss"), ".txt");//存储实时采集数据的文件名为年月日时分秒 
                // The path goes into the layout XML so LoadLayOut can find the same file later.
                ObdeVio.ExtFun.AddChild(element, Xml_TrialChatFilePath, fileRealTimePath);

                m_StaticGlobal.SaveRealTimeLayOut(fileRealTimePath);
            }
        }

        public override bool LoadLayOut(System.Xml.XmlNode node, int containerHeight, int containerWidth)
        {
            if (m_IsAnalysis == false)
            {
                string fileRealTimePath = "";
                ObdeVio.ExtFun.GetValue(node, Xml_TrialChatFilePath, ref fileRealTimePath);
                // In live mode the UI is rebuilt from the saved file before the base restores the
                // rest of the layout.
                m_StaticGlobal.LoadUI(true, fileRealTimePath);
            }
            return base.LoadLayOut(node, containerHeight, containerWidth);
        }
        #endregion

    }
}
