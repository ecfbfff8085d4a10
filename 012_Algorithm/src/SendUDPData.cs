/*
 * Queues packed UDP data from producers and sends it from one background thread in fixed rounds.
 * PrepareSample builds a round pattern from the packages' send frequencies, opens the socket and
 * starts the thread. AddRealTimeData appends packets under m_obj. The thread repeatedly drops the
 * backlog when it grows too large, takes as many complete rounds as are queued, sends and
 * optionally stores each packet, and sleeps between steps. StopSendThread and Dispose end the
 * loop, after which the thread closes the socket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using ObdeVio;

namespace Algorithm
{
    internal class SendUDPData
    {
        /// <summary>
        /// 用于比较文件时间字符串大小
        /// </summary>
        private const string FileTimeFormat = "yyyy-MM-dd_HH-mm-ss";
        private const int TenHz = 10;
        private const int FiveHz = 5;
        private const int TwoHz = 2;
        //最大批量发送数量，十种频率
        private const int BatchCount = 10;

        //发送地址，固定不变发送
        private IPEndPoint sendRealTimeEndIP;
        //发送实时数据的Socket
        private UdpClient udpcSend;

        /// <summary>
        /// Holds the deal object for each source package. Null entries are skipped wherever the
        /// array is used.
        /// </summary>
        private UDPSignalDeal[] m_lstSourceSignalDeal = null;
        //用于发送实时数据的线程
        private Thread m_SendThread = null;
        //标记发送協議包是否存盘
        private bool m_bIsSaveFile = false;
        //临时结果数组
        private PackUDPData[] m_lstTmpRes;
        //线程锁
        protected object m_obj = new object();
        //线程运行标致
        private bool m_bThreadStop = true;

        /// <summary>
        /// Incoming packets are added here by AddRealTimeData and consumed by the send thread.
        /// Additions and removals are made under m_obj.
        /// </summary>
        private List<PackUDPData> m_lstPackUDPData = new List<PackUDPData>();

        //发送协议队列
        private List<int> m_SendUDPPackSerialNum = new List<int>();
        //所有包五赫兹的数据
        private List<List<int>> m_lst5953HPackSerialNum = new List<List<int>>();
        //发送队列
        private List<PackUDPData> m_lstSendData = new List<PackUDPData>();
        //循环发送数据包队列
        private List<int> m_lstCommonPackSerialNum = new List<int>();
        //临时删除数据包队列
        private List<PackUDPData> m_lstTmpDelData = new List<PackUDPData>();

        /// <summary>
        /// 拷贝监听参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="lstSourceSignalDeal"></param>
        /// <param name="isSaveFile"></param>
        public void PrepareSample(ExperimentUDPAlgParam param, UDPSignalDeal[] lstSourceSignalDeal, bool isSaveFile)
        {
            m_lstSourceSignalDeal = lstSourceSignalDeal;
            // Storing needs both the configured IsSaveFile and the caller's flag. With IsSaveFile
            // off, the argument is ignored.
            m_bIsSaveFile = param.IsSaveFile ? isSaveFile : false;
            m_lstPackUDPData.Clear();
            SetCommonNum();
            CreateSendDataThread(param);
        }

        private void SetCommonNum()
        {
            //计算循环通道数
            m_lstCommonPackSerialNum.Clear();
            // Only non-null deals whose package serial number is listed in
            // CommonDefine.OutputPackSerialNum take part. With none, the round pattern stays
            // empty, so nothing is sent and CheckPackUDPData discards queued packets on every
            // pass.
            List<UDPSignalDeal> lstDealData = m_lstSourceSignalDeal.ToList().FindAll(F => F != null && CommonDefine.OutputPackSerialNum.Contains(F.m_Package.PackageSerialNumber));
            if (lstDealData.Count == 0)
            {
                return;
            }
            m_lst5953HPackSerialNum.Clear();
            //初始化十种通用频率
            for (int i = 0; i < BatchCount; i++)
            {
                List<int> lst = new List<int>();
                m_lst5953HPackSerialNum.Add(lst);       
            }
            foreach (UDPSignalDeal vir in lstDealData)
            {
                int sendFreq = vir.m_Package.SendFreq;
                int packSerialNum = vir.m_Package.PackageSerialNumber;
                switch (sendFreq)
                {
                    case TenHz:
                        m_lst5953HPackSerialNum[0].Add(packSerialNum);
                        m_lst5953HPackSerialNum[1].Add(packSerialNum);
                        m_lst5953HPackSerialNum[2].Add(packSerialNum);
                        m_lst5953HPackSerialNum[3].Add(packSerialNum);
                        m_lst5953HPackSerialNum[4].Add(packSerialNum);
                        m_lst5953HPackSerialNum[5].Add(packSerialNum);
                        m_lst5953HPackSerialNum[6].Add(packSerialNum);
                        m_lst5953HPackSerialNum[7].Add(packSerialNum);
                        m_lst5953HPackSerialNum[8].Add(packSerialNum);
                        m_lst5953HPackSerialNum[9].Add(packSerialNum);
                        break;
                    case FiveHz:
                        m_lst5953HPackSerialNum[1].Add(packSerialNum);
                        m_lst5953HPackSerialNum[3].Add(packSerialNum);
                        m_lst5953HPackSerialNum[5].Add(packSerialNum);
                        m_lst5953HPackSerialNum[7].Add(packSerialNum);
                        m_lst5953HPackSerialNum[9].Add(packSerialNum);
                        break;
                    case TwoHz:
                        m_lst5953HPackSerialNum[4].Add(packSerialNum);
                        m_lst5953HPackSerialNum[9].Add(packSerialNum);
                        break;
                    default:
                        break;
                }
            }
            //装配循环发送协议队列
            m_lstCommonPackSerialNum.Clear();
            // Flattening the slots gives the round order. For example, one 10 Hz package A and one
            // 5 Hz package B give A, A, B, A, A, B and so on, 15 entries in all, and m_lstTmpRes
            // is sized to that count.
            foreach (List<int> lst in m_lst5953HPackSerialNum)
            {
                m_lstCommonPackSerialNum.AddRange(lst);
            }
            //重设结果数组
            m_lstTmpRes = new PackUDPData[m_lstCommonPackSerialNum.Count];
        }

        /// <summary>
        /// 获取协議保存文件状態
        /// </summary>
        /// <returns></returns>
        public bool GetSaveFileStatus()
        {
            return this.m_bIsSaveFile;
        }

        /// <summary>
        /// 设置协议保存文件狀態
        /// </summary>
        public void SetSaveFileStatus()
        {
            // Toggles the flag rather than setting it, then tells each non-null package store to
            // follow the new state.
            this.m_bIsSaveFile = !this.m_bIsSaveFile;
            foreach (UDPSignalDeal data in m_lstSourceSignalDeal)
            {
                if (data != null)
                {
                    data.m_Package.m_StoreData.ReSaveFile(this.m_bIsSaveFile);
                }
            }
        }

        /// <summary>
        /// 创建发送数据线程
        /// </summary>
        /// <param name="param"></param>
        private void CreateSendDataThread(ExperimentUDPAlgParam param)
        {
            try
            {
                // A thread that is still stopping is waited for, so only one send thread runs.
                Thread oldThread = m_SendThread;
                if (oldThread != null && this.m_bThreadStop)
                {
                    oldThread.Join();
                }
                // The destination is parsed on every call. An unparsable address or a failing bind
                // lands in the catch, which only shows a message and leaves m_bThreadStop
                // unchanged.
                sendRealTimeEndIP = new IPEndPoint(IPAddress.Parse(param.TargetHostIp), param.TargetPort);
                // The socket is created when none is open; the send thread closes it on exit. A
                // SendHostIp of "0" binds to any free local port.
                if (udpcSend == null)
                {
                    if (param.SendHostIp != "0")
                    {
                        IPEndPoint localSendEndIP = new IPEndPoint(IPAddress.Parse(param.SendHostIp), param.SendPort);
                        udpcSend = new UdpClient(localSendEndIP);
                    }
                    else
                    {
                        udpcSend = new UdpClient(0);
                    }
                }

                this.m_bThreadStop = false;
                // An existing thread is reused rather than a second one started. Clearing
                // m_bThreadStop above lets a still-running loop carry on.
                if (m_SendThread == null)
                {
                    m_SendThread = new Thread(SendRealTimeData);
                    m_SendThread.IsBackground = true;
                    m_SendThread.Start();
                }
            }
            catch
            {
                MessageBox.Show(MultiLanguage.GetText(52106));
            }
            
        }

        /// <summary>
        /// 发送实时数据的线程
        /// </summary>
        private void SendRealTimeData()
        {
            while (!this.m_bThreadStop)
            {
                try
                {
                    CheckPackUDPData();
                    GetBatchPackUDPData();
                    if (m_lstSendData.Count == 0)
                    {
                        Thread.Sleep(CommonDefine.ThreadSleepTime);
                        continue;
                    }
                    if (CommonDefine.IsDebug)
                    {
                        String tmp = String.Format(MultiLanguage.GetText(52108), DateTime.Now.ToString("yyyy/MM/dd/HH:mm:ss.ff"), m_lstSendData.Count, m_lstSendData[0].m_Package.PackageSerialNumber, m_lstSendData[0].m_Package.PackageID, m_lstSendData[0].m_Package.DataCount, string.IsNullOrEmpty(m_lstSendData[0].m_FirstTime) ? "" : m_lstSendData[0].m_FirstTime);
                        CommonDefine.m_lstLogInfo.Add(tmp);
                    }
                    for (int i = 0; i < m_lstSendData.Count; i++ )
                    {
                        PackUDPData data = m_lstSendData[i];
                        // Sending is skipped when the underlying socket is gone, but storing still
                        // goes ahead.
                        if (udpcSend.Client != null)
                        {
                            udpcSend.Send(data.m_UDPByte, data.m_UDPByte.Length, sendRealTimeEndIP);
                        }
                        if (null != data.m_FileByte && m_bIsSaveFile)
                        {
                            data.m_Package.m_StoreData.WriteData(data.m_FileByte, data.m_FirstTime);
                        }
                        // Each packet's buffers are released right after use.
                        data.Dispose();
                        // With a round of N entries, the longer BatchPackSendSleepTime follows the
                        // first packet of each round (i = 0, N, 2N, ...). The shorter
                        // SendSleepTime follows every SplitCount-th packet in between.
                        if (i % m_lstCommonPackSerialNum.Count == 0)
                        {
                            Thread.Sleep(CommonDefine.BatchPackSendSleepTime);
                        }
                        else if (i % CommonDefine.SplitCount == 0)
                        {
                            Thread.Sleep(CommonDefine.SendSleepTime);
                        }
                        
                    }
                    m_lstSendData.Clear();
                }
                catch (Exception e)
                {
                    Utility.WriteLog(e.Message + e.StackTrace, Utility.LogLevel.Fatal);
                }
            }
            // The socket is closed here once the loop exits; clearing the reference afterwards
            // lets StopSendThread's wait end.
            if (udpcSend != null)
            {
                udpcSend.Close();
                udpcSend = null;
            }
            m_SendThread = null;
        }

        private void CheckPackUDPData()
        {
            // When more than MaxPackageDelayCount rounds' worth of packets are queued, the whole
            // backlog is discarded, not trimmed. For example, with a 15-entry round and a limit of
            // 4, a 61st queued packet triggers the purge.
            if (m_lstPackUDPData.Count > CommonDefine.MaxPackageDelayCount * m_lstCommonPackSerialNum.Count)
            {
                lock (this.m_obj)
                    {
                        foreach (PackUDPData data in m_lstPackUDPData)
                        {
                            data.Dispose();
                        }
                        this.m_lstPackUDPData.Clear();
                    }
            }
        }
        /// <summary>
        /// 获取数据包
        /// </summary>
        private void GetBatchPackUDPData()
        {
            // Collects whole rounds only. It refills m_lstTmpRes repeatedly and stops at the first
            // incomplete round, so a partial round stays queued for the next pass.
            m_lstSendData.Clear();
            if (m_lstTmpRes == null || m_lstTmpRes.Length == 0)
            {
                return;
            }
            while (true)
            {
                int count = GetPackUDPData();
                if (count != m_lstTmpRes.Length)
                {
                    break;
                }
                foreach (PackUDPData data in m_lstTmpRes)
                {
                    m_lstSendData.Add(data);
                }
            }
        }
        /// <summary>
        /// 获取本次发送数据
        /// </summary>
        private int GetPackUDPData()
        {
            // Walks the round order front to back. For each serial number it takes the oldest
            // queued packet with that number and removes it from the queue; the first missing
            // serial ends the walk.
            int count = 0;
            m_lstTmpDelData.Clear();
            m_SendUDPPackSerialNum.Clear();
            m_SendUDPPackSerialNum.AddRange(m_lstCommonPackSerialNum);
            while (m_SendUDPPackSerialNum.Count > 0 && m_lstPackUDPData.Count > 0)
            {
                PackUDPData resultPack = m_lstPackUDPData.Find(F => (F != null && F.m_PackShujvbianhao == m_SendUDPPackSerialNum[0]));
                if (resultPack == null)
                {
                    break;
                }
                m_lstTmpRes[count] = resultPack;
                count++;
                m_SendUDPPackSerialNum.RemoveAt(0);
                m_lstTmpDelData.Add(resultPack);
                lock (this.m_obj)
                {
                    this.m_lstPackUDPData.Remove(resultPack);
                }
            }
            // An incomplete round is undone by putting the taken packets back at the head of the
            // queue, in their round order, so they are found first next time.
            if (count != m_lstCommonPackSerialNum.Count)
            {
                lock (this.m_obj)
                {
                    this.m_lstPackUDPData.InsertRange(0, m_lstTmpDelData);
                }
            }
            return count;
        }

        /// <summary>
        /// 停止发送线程
        /// </summary>
        public void StopSendThread()
        {
            // Waits up to about 2 s (20 × 100 ms) for the thread to exit, then gives up; the
            // thread clears its reference itself when it exits.
            this.m_bIsSaveFile = false;
            this.m_bThreadStop = true;
            int count = 0;
            while (m_SendThread != null)
            {
                Thread.Sleep(100);
                count++;
                if (count > 20)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 释放Socket
        /// </summary>
        public void Dispose()
        {
            // After the wait, the socket is closed here as well, in case the thread did not exit
            // within it.
            StopSendThread();
            if (udpcSend != null)
            {
                udpcSend.Close();
                udpcSend = null;
            }
        }
        public bool AddRealTimeData(Package package, byte[] udpbyte, byte[] filebyte, string firstTime)
        {
            // A packet without send bytes is refused. File bytes may be null, in which case
            // nothing is stored for that packet.
            if (udpbyte == null)
            {
                return false;
            }
            lock (this.m_obj)
            {
                PackUDPData data = new PackUDPData();
                data.m_Package = package;
                // The package id and serial number are copied as integers now, so matching uses
                // the values held at enqueue time.
                data.m_PackXuhao = package.PackageID;
                data.m_PackShujvbianhao = package.PackageSerialNumber;
                data.m_UDPByte = udpbyte;
                data.m_FileByte = filebyte;
                if (!string.IsNullOrEmpty(firstTime))
                {
                    // Underscores become spaces before parsing, and the result is rewritten in
                    // FileTimeFormat. A value that does not parse as a date makes
                    // Convert.ToDateTime throw out of this call.
                    data.m_FirstTime = Convert.ToDateTime(firstTime.Replace('_', ' ')).ToString(FileTimeFormat);
                }
                this.m_lstPackUDPData.Add(data);
            }
            return true;
        }
    }
}
