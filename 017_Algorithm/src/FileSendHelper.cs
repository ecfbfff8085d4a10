/*
 * Reads UDP targets from a config file and runs a worker thread that, while sending is switched
 * on, pulls a float array from FileSendData every 10 ms, frames it into a byte packet and sends it
 * to each target. The frame holds a header with length and time, the floats with their bytes
 * reversed, a checksum and a fixed trailer. StartSend and StopSend only flip the flag the thread
 * polls. The constructor loads the target list before it starts the thread, because the thread
 * reads that list on every send.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.IO;

namespace Algorithm
{
    class FileSendHelper
    {
         private const int HEAD_SIZE = 14;  // 帧头占用的字节数
        private const int END_SIZE = 4;    // 帧尾占用的字节数

        /// <summary>
        /// Holds the last packet built; it is replaced with a new 72-byte array on every send.
        /// </summary>
        public byte[] sendData;

        List<IPEndPoint> listIP;                       // 发送数据报的远程目标地址和端口号

        //为保证在循环高速发送数据时的效率而定义的成员
        private StringBuilder sb;
        private UdpClient udpcSend;                    // 提供无连接的发送服务的对象，用于向指定远程主机发送数据报，可以使用广播

        private bool m_bQuit = false;                  // true--继续发送，false--暂时停止发送数据

        //****数据打包函数***
        public FileSendData dataPackager;

        // 构造函数
        public FileSendHelper()
        {
            sb = new StringBuilder();
            udpcSend = new UdpClient();
            ReadCfg();
            dataPackager = new FileSendData();
            // This thread runs SendData's endless loop and is never stopped.
            Thread t = new Thread(SendData);
            t.Start();
        }

        public void ReadCfg()
        {
            // 获取发送对象的IP地址和端口号
            listIP = new List<IPEndPoint>();

            // Each non-blank line of this file must be "ip:port". A line with no colon makes the
            // Split index throw, and a bad address or port throws from Parse.
            string strFilePath = Path.Combine(ObdeVio.Utility.CfgDir , "719Config.txt");

            List<string> lstStr = this.GetIPAddress(strFilePath);   // 得到需要发送的IP地址+端口号

            foreach (string strLocalIP in lstStr)
            {
                string ip = strLocalIP.Split(':')[0];
                string port = strLocalIP.Split(':')[1];

                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ip), int.Parse(port));

                listIP.Add(endPoint);
            }
        }
        private List<string> GetIPAddress(string strFilePath)
        {
            List<string> lstStr = new List<string>();

            FileStream fs = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs, Encoding.Default);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            string strLine = sr.ReadLine();
            int lineNo = 1;

            while (strLine != null)
            {
                // Lines are trimmed first, so lines holding only spaces are skipped too.
                strLine = strLine.Trim();

                // 保留有效的IP地址和端口号
                if (!string.IsNullOrEmpty(strLine))
                {
                    lstStr.Add(strLine);
                }

                strLine = sr.ReadLine();
                lineNo++;
            }
            fs.Close();
            sr.Close();
            return lstStr;
        }

        /// <summary>
        /// 暂时停止发送数据
        /// </summary>
        public void StopSend()
        {
            m_bQuit = false;
        }

        /// <summary>
        /// 开始发送数据
        /// </summary>
        public void StartSend()
        {
            m_bQuit = true;
        }

        /// <summary>
        /// 打包待发送的数据
        /// </summary>
        /// <param name="data">频段cm/s</param>
        private void packSendData(float[] data)
        {
            if (data == null)
            {
                return;
            }

            // For example, 13 values give 14 + 52 + 4 = 70, and that value is stored low byte
            // first in bytes 8 and 9.
            int nLength = HEAD_SIZE + data.Length * 4 + END_SIZE;
            sendData = new byte[72];

            sendData[0] = 0xaa;
            sendData[1] = 0x55;
            sendData[2] = 0x40;

            sendData[3] = 0x08;
            sendData[4] = 1;
            sendData[5] = 0x10;
            sendData[6] = 2;
            sendData[7] = 0x82;
            sendData[8] = (byte)(nLength);
            sendData[9] = (byte)(nLength >> 8);

            DateTime date = dataPackager.GetSendTime();
            int hour = date.Hour;
            int minute = date.Minute;
            int second = date.Second;
            int milliSecond = date.Millisecond;

            // The time is packed as milliseconds in bits 0-9, seconds from bit 10, minutes from
            // bit 18 and hours from bit 26. For example, 12:30:15.500 gives 805306368 + 7864320 +
            // 15360 + 500. The result is stored low byte first in bytes 10 to 13.
            int theTime = hour << 26 | minute << 18 | second << 10 | milliSecond;

            sendData[10] = (byte)theTime;
            sendData[11] = (byte)(theTime >> 8);
            sendData[12] = (byte)(theTime >> 16);
            sendData[13] = (byte)(theTime >> 24);

            // 将要发送的数据按字节放入数组sendData中
            for (int i = 0; i < data.Length; i++)
            {
                // Each value is passed through ExtFun.Round with 3, and the last one again with 0.
                // The result is written back into the caller's array.
                data[i] = ObdeVio.ExtFun.Round(data[i], 3);
                if (i == data.Length - 1)
                {
                    data[i] = ObdeVio.ExtFun.Round(data[i], 0);
                }
                byte[] b = BitConverter.GetBytes(data[i]);
                // BitConverter uses host byte order, so reversing the bytes puts the float in
                // big-endian order on a little-endian host.
                b = Sort(b);
                Buffer.BlockCopy(b, 0, sendData, HEAD_SIZE + i * 4, 4);
            }

            sendData[HEAD_SIZE + data.Length * 4] = 0x00;
            sendData[HEAD_SIZE + data.Length * 4 + 1] = 0x00;
            sendData[HEAD_SIZE + data.Length * 4 + 2] = 0x00;
            sendData[HEAD_SIZE + data.Length * 4 + 3] = 0xff;

            // The trailer must be written before this call, because the checksum sums it and then
            // overwrites its first two bytes.
            CalcIdentifyCode(nLength, sendData, data.Length);

            foreach (IPEndPoint endPoint in listIP)
            {
                try
                {
                    // A failed send to one target is swallowed, so the remaining targets still get
                    // the packet.
                    udpcSend.Send(sendData, sendData.Length, endPoint);
                }
                catch (System.Exception ex)
                {
                    // 存在用于发送数据的IP地址无法广播数据的情况，忽略错误
                }
            }
        }

        /// <summary>
        /// 将数组倒序
        /// </summary>
        /// <param name="temp">要倒序的数组</param>
        /// <returns>倒序后的数组</returns>
        public byte[] Sort(byte[] temp)
        {
            // Returns a new array and leaves the input unchanged.
            byte[] result = new byte[temp.Length];
            for (int i = 0; i < temp.Length; i++)
            {
                result[i] = temp[temp.Length - i - 1];
            }
            return result;
        }

        /// <summary>
        /// 计算校验码
        /// </summary>
        /// <param name="nFullLength">用于校验计算的字节数</param>
        /// <param name="bBuffer">存储待转换的数组</param>
        /// <param name="dataLength">数据个数</param>
        private void CalcIdentifyCode(int nFullLength, byte[] bBuffer,int dataLength)
        {
            // nFullLength is 18 + 4 × count, so with the current caller it is always even.
            if (nFullLength % 2 != 0)
            {
                return;
            }
            int nValue = 0;
            for (int i = 0; i < nFullLength / 2; i++)
            {
                // Sums big-endian 16-bit words over the first nFullLength bytes. The int sum is
                // not folded or masked.
                nValue += (bBuffer[i * 2] << 8) + bBuffer[i * 2 + 1];
            }

            // Each byte stores the low 8 bits of 0xff minus a part of the sum. For example, nValue
            // 0x1234 gives 0xED and 0xCB.
            bBuffer[HEAD_SIZE + dataLength * 4] = (byte)(0xff - (nValue >> 8));
            bBuffer[HEAD_SIZE + dataLength * 4 + 1] = (byte)(0xff - nValue);
        }

        /// <summary>
        /// 数据发送线程
        /// </summary>
        protected void SendData()
        {
            while (true)
            {
                if (m_bQuit)
                {
                    packSendData(dataPackager.GetSendData());
                }
                // Sleeps even while sending is off, so the flag is polled every 10 ms.
                Thread.Sleep(10);
            }
        }
    }
}
