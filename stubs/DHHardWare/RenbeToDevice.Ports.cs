// Part of the device stand-in RenbeToDevice (RenbeToDevice.cs): its I/O, PWM, CAN and RS485 ports. It keeps each I/O
// port's output word as written (WriteIOChnOutputValue, by group, IP, channel and cell, unmasked) and answers it
// as the port's current word (GetDIOCurrentStatus), keeps each PWM channel's duty (WritePWMChnDutyValue), keeps
// each CAN send (SendCANDataContainOut) and answers it sent, and keeps each RS485 command it is sent
// (RS485AutoControl): the baud and parity command (8, "channel,baud,parity")
// is set on the serial channel it holds, so the channel read back carries them. Each command is reported done
// with status 114.
using System;
using System.Collections.Generic;
using AxDHHardWareLib;
using Channel;

namespace DHHardWare
{
    public partial class RenbeToDevice
    {
        /// <summary>
        /// 串口命令：设置波特率与校验（RS485Setup 的 CMD_AUTO_CTRL_SET_BAUDRATE）
        /// </summary>
        private const int RS485_SET_BAUDRATE = 8;

        /// <summary>
        /// IO 端口（组、IP、通道、单元）当前的输出字，按写入的原样保存
        /// </summary>
        private readonly Dictionary<string, int> m_DicIOWord = new Dictionary<string, int>();

        /// <summary>
        /// PWM 通道（组、IP、通道、单元）的占空比
        /// </summary>
        public readonly Dictionary<string, float> m_DicPWMDuty = new Dictionary<string, float>();

        /// <summary>
        /// 收到的串口命令（命令号、通道集合的 xml、值）
        /// </summary>
        public readonly List<Tuple<int, string, string>> m_lstRS485Cmd = new List<Tuple<int, string, string>>();

        /// <summary>
        /// 收到的 CAN 发送（端口、关联标志、个数、数据指针）
        /// </summary>
        public readonly List<Tuple<string, int, int, int>> m_lstCANSend = new List<Tuple<string, int, int, int>>();

        /// <summary>
        /// 端口标识：组、IP、通道、单元
        /// </summary>
        public static string Port(int groupChannelID, string strMachineIP, int channelID, int cellID)
        {
            return string.Join("|", groupChannelID, strMachineIP, channelID, cellID);
        }

        public override void WriteIOChnOutputValue(int groupChannelID, string strMachineIP, int channelID, int cellID, int nValue, out int returnValue)
        {
            m_DicIOWord[Port(groupChannelID, strMachineIP, channelID, cellID)] = nValue;
            returnValue = 1;
        }

        /// <summary>
        /// 端口当前的输出字：最后写入的值，没有写过时为 0
        /// </summary>
        public override void GetDIOCurrentStatus(int groupChannelID, string strMachineIP, int channelID, int cellID, out int nStatus, out int returnValue)
        {
            m_DicIOWord.TryGetValue(Port(groupChannelID, strMachineIP, channelID, cellID), out nStatus);
            returnValue = 1;
        }

        public override void WritePWMChnDutyValue(int groupChannelID, string strMachineIP, int channelID, int cellID, float fltValue, out int returnValue)
        {
            m_DicPWMDuty[Port(groupChannelID, strMachineIP, channelID, cellID)] = fltValue;
            returnValue = 1;
        }

        public override void SendCANDataContainOut(int groupChannelID, string strMachineIP, int channelID, int cellID, int bAssicate, int count, int point, out int returnValue)
        {
            m_lstCANSend.Add(Tuple.Create(Port(groupChannelID, strMachineIP, channelID, cellID), bAssicate, count, point));
            returnValue = 1;
        }

        /// <summary>
        /// 串口命令：波特率与校验设到保存的串口通道（RS422Param），做完以状态 114 报告
        /// </summary>
        public override void RS485AutoControl(int cmdId, string strMachineInfo, string strValue, int point, out int returnValue)
        {
            m_lstRS485Cmd.Add(Tuple.Create(cmdId, strMachineInfo, strValue));
            if (cmdId == RS485_SET_BAUDRATE)
            {
                string[] value = strValue.Split(',');
                List<Channel_Key> lstKey;
                Channel_Key.ConvertXMLToC(strMachineInfo, out lstKey);
                foreach (Channel_Key key in lstKey)
                {
                    RS422Param param = Find(m_GroupChannelManage.GetChannel, key)?.m_MeasureInfo as RS422Param;
                    if (param == null)
                        continue;
                    param.m_BaudRate = int.Parse(value[1]);
                    param.m_VerfyStatus = int.Parse(value[2]);
                }
            }
            returnValue = 1;
            new AxRenbeToEventMulticaster(this).StatusChange(114, cmdId.ToString());
        }
    }
}
