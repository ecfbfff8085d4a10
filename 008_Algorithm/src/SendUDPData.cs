/*
 * Sends queued samples to the configured host on a background thread as HTTP POST form bodies.
 * AddRealTimeData appends records under m_obj. Under the same lock, the thread moves the whole
 * queue into a send batch, then joins it into one body and posts it, sleeping a second when
 * nothing is queued. PrepareSample must run before data arrives to set the parameters and start
 * the thread, and StopSendThread or Dispose ends it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Windows;
using System.Net.NetworkInformation;
using System.IO;
using ObdeVio;
namespace Algorithm
{
    public class SendUDPData
    {
        private Thread m_SendThread = null;
        protected object m_obj = new object();
        private bool m_bThreadStop = true;
        /// <summary>
        /// Raised for every new thread, so a thread that was given up on ends its loop.
        /// </summary>
        private int m_nThreadGeneration = 0;
        private BridgeAlgParam m_Param;
        /// <summary>
        /// Written by AddRealTimeData and drained by the send thread, both under m_obj.
        /// </summary>
        List<PackUDPData> m_lstPackUDPData = new List<PackUDPData>();
        /// <summary>
        /// Touched only by the send thread.
        /// </summary>
        List<PackUDPData> m_lstSendData = new List<PackUDPData>();
        public void PrepareSample(BridgeAlgParam param)
        {
            m_Param = param;
            // Records left from an earlier run are dropped before sending starts.
            m_lstPackUDPData.Clear();
            CreateSendDataThread(param);
        }

        /// <summary>
        /// 创建发送数据线程
        /// </summary>
        /// <param name="param">UDP实时数据发送参数</param>
        private void CreateSendDataThread(BridgeAlgParam param)
        {
            try
            {
                // The stop flag is cleared first so a thread that is still running keeps going; a
                // new one starts only when none is held.
                m_bThreadStop = false;
                if (m_SendThread == null)
                {
                    m_nThreadGeneration++;
                    m_SendThread = new Thread(SendRealTimeData);
                    m_SendThread.IsBackground = true;
                    m_SendThread.Start();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show(MultiLanguage.GetText((int)DataBaseLangID.CreateThreadFaile));
            }
        }

        /// <summary>
        /// Every loop error is logged and the loop carries on; it ends only when m_bThreadStop is
        /// set or when a newer thread has been started.
        /// </summary>
        private void SendRealTimeData()
        {
            int nGeneration = m_nThreadGeneration;
            while (!m_bThreadStop && nGeneration == m_nThreadGeneration)
            {
                try
                {
                    CheckPackUDPData();
                    GetBatchPackUDPData();
                    if (m_lstSendData.Count == 0)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }
                    string postData = string.Format("username={0}", "");
                    foreach (var item in m_lstSendData)
                    {
                        postData += string.Format("{0},{1},{2}@", item.SensorID, item.Time, item.Data);
                    }
                    // Records are joined as sensor,time,value with @ between them and the trailing
                    // @ cut off, so two records give "username=5,t1,1.5@6,t2,2".
                    postData = postData.Substring(0, postData.Length - 1);

                    CreateGetHttpResponse(postData);
                }
                catch (Exception ex)
                {
                    Utility.WriteLog(ex.Message + ex.StackTrace);
                }
            }
            // Clears the reference only if it still points at this thread, so a newer thread's
            // reference is left alone.
            Interlocked.CompareExchange(ref m_SendThread, null, Thread.CurrentThread);
        }

        private void CheckPackUDPData()
        {
            // More than 5,400 (30 × 60 × 3) waiting records are dropped at once rather than sent.
            if (m_lstPackUDPData.Count > 30 * 60 * 3)
            {
                lock (m_obj)
                {
                    m_lstPackUDPData.Clear();
                }
            }
        }
        private void GetBatchPackUDPData()
        {
            lock (m_obj)
            {
                m_lstSendData.Clear();
                // Taking the whole queue under the lock keeps the post itself outside it, so
                // producers are not blocked while sending.
                m_lstSendData.AddRange(m_lstPackUDPData);
                m_lstPackUDPData.Clear();
            }
        }
        public void CreateGetHttpResponse(string postData)
        {
            // The body is ASCII-encoded, and ContentLength is set from this byte count.
            byte[] byte1 = System.Text.Encoding.ASCII.GetBytes(postData);

            try
            {
                if (BridgeCommonDefine.IsDebug)
                {
                    BridgeCommonDefine.m_lstLogInfo.Add(
                        "start send:" + DateTime.Now.ToString("HH:mm:ss:fff")
                        + "  postData" + postData);
                }

                // Host and port are read on each request, so changes made through the shared
                // parameters apply to the next post.
                string url = string.Format("http://{0}:{1}/{2}",
                    m_Param.TargetHostIp, m_Param.TargetPort, BridgeCommonDefine.SendExt);
                var wr = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);//替换http地址
                wr.Method = "POST"; //POST方法提交
                wr.ContentType = "application/x-www-form-urlencoded";  //内容类型
                wr.ContentLength = byte1.Length;
                using (var reqStream = wr.GetRequestStream())
                {
                    reqStream.Write(byte1, 0, byte1.Length);
                    reqStream.Close();
                }
                var wrWebResponse = wr.GetResponse();//发送请求
                wrWebResponse.Close();
                wr.Abort();
            }
            catch (Exception err)
            {
                string logInfo = err.Message + err.StackTrace;
                // Errors are buffered in the shared log list, which reaches disk only when
                // BridgeAlgorithm flushes it.
                BridgeCommonDefine.m_lstLogInfo.Add(logInfo);
            }
            finally
            {
                if (BridgeCommonDefine.IsDebug)
                {
                    BridgeCommonDefine.m_lstLogInfo.Add("end:" + DateTime.Now.ToString("HH:mm:ss:fff"));
                }
            }
        }
        public void StopSendThread()
        {
            m_bThreadStop = true;
            int count = 0;
            while (m_SendThread != null)
            {
                Thread.Sleep(100);
                count++;
                // Gives up after 21 waits of 100 ms, about 2.1 s, and drops the reference so a
                // later start creates a new thread.
                if (count > 20)
                {
                    m_SendThread = null;
                    break;
                }
            }
        }
        public void Dispose()
        {
            StopSendThread();
        }
        public bool AddRealTimeData(List<PackUDPData> tmpdata)
        {
            lock (m_obj)
                m_lstPackUDPData.AddRange(tmpdata);
            // Always reports success.
            return true;
        }
    }
}
