/*
 * Pushes byte data through a native service called by platform invoke: the constructor starts the
 * service on a port, creates a SocketData store and queues a worker loop on the thread pool.
 * Callers fill or clear the store through ChangeEquipInfo, AddSendData and PrepareSample while the
 * worker reads it, so the store is shared across threads. Every 10 ms the loop checks IsConnect.
 * When connected, it first sends equipment info if the flag asks for it, then sends the pending
 * data.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;

namespace Algorithm
{
    internal class ClientSocket
    {
        /// <summary>
        /// The native calls use Cdecl with ANSI marshaling and report success as a bool. IsConnect
        /// also writes, through its ref argument, the flag that SendData uses to decide whether
        /// equipment info goes out first.
        /// </summary>
        [DllImport("OrderNetControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool StartService(int port);
        
        [DllImport("OrderNetControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool StopService();
        
        [DllImport("OrderNetControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SendText(byte[] data, int length);
        
        [DllImport("OrderNetControl.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsConnect(ref bool isNeedSendEquipInfo);


        private bool m_bSendData = true;
        private bool m_bQuit = true;
        private SocketData m_SocketData;
        public ClientSocket(int port)
        {
            StartService(port);
            m_SocketData = new SocketData();
            // Deal receives this instance as its state and runs SendData on a pool thread, so the
            // constructor returns at once.
            ThreadPool.QueueUserWorkItem(Deal, this);
        }

        protected static void Deal(object obj)
        {
            var d = (ClientSocket)obj;
            d.SendData();
        }
        protected void SendData()
        {
            while (m_bQuit)
            {
                if (m_bSendData)
                {
                    var b = false;
                    // b is reset on every pass, so equipment info goes out only on passes where
                    // IsConnect sets it.
                    if (IsConnect(ref b))
                    {
                        if (b)
                        {
                            Send(m_SocketData.GetEquipInfo());
                        }
                        
                        Send(m_SocketData.GetSendData());
                    }
                }
                Thread.Sleep(10);
            }
        }
        
        /// <summary>
        /// 获取Ip地址
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <returns></returns>
        private int GetIpAddress(string strIPAddress)
        {
            IPAddress addr;
            IPAddress.TryParse(strIPAddress, out addr);
            var byIP = new byte[4];
            
            Buffer.BlockCopy(addr.GetAddressBytes(), 0, byIP, 0, 4);
            // Packs the first four address bytes into one Int32 with BitConverter, so the byte
            // order follows the machine.
            return BitConverter.ToInt32(byIP, 0);
        }
        private void Send(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return;
            }
            // Exceptions from the native call are swallowed so that a failed send does not end the
            // worker loop.
            try
            {
                // 发送
                SendText(bytes, bytes.Length);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 准备工况
        /// </summary>
        public void PrepareSample() 
        {	
            m_SocketData.ClearData();	
        }

        /// <summary>
        /// 设备参数
        /// </summary>
        public void ChangeEquipInfo(byte[] data) 
        {		
            if (data == null || data.Length == 0)
            {
                return;
            }

            m_SocketData.ChangeEquipInfo(data);		
        }

        public void AddSendData(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }			
            m_SocketData.AddSendData(data);
        }
    }
}
