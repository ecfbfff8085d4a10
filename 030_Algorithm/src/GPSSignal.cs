using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// GPS信号，一个GPS通道按m_nGPSType分成经度、纬度、星数、速度、高度等信号，共用一个".gps"文件
    /// </summary>
    public class GPSSignal : HardWareSignal
    {
        protected StaticPosProcess m_DataIndexProcess;

        public GPSSignal()
        {
            m_SignalAttri = new GPSChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_GPS;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        public GPSChnAttri GetGPSAttri()
        {
            return (GPSChnAttri)m_SignalAttri;
        }

        /// <summary>
        /// GPS信号类型的名称
        /// </summary>
        public static string GetGPSName(int nGPSType)
        {
            switch (nGPSType)
            {
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LONG: return "Longitude";
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LAT: return "Latitude";
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_VISIBLECOUNT: return "VisibleSatellites";
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_ACTIVECOUNT: return "TrackedSatellites";
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_HORVEL: return "Speed";
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_GPSHEIGHT: return "Height";
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPS_TYPE_TEMPERATURE: return "Mileage";
                default: return nGPSType.ToString();
            }
        }

        public override string GetXUnit()
        {
            return "s";
        }

        public void SetDataIndex(StaticPosProcess lstIndex)
        {
            m_DataIndexProcess = lstIndex;
        }

        public int ReadBytesDataFromFile(int nBlockIndex, long iStart, long iCount, out byte[] aData)
        {
            return ReadStaticBytes(m_DataIndexProcess, nBlockIndex, iStart, iCount, out aData);
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            string strUnit = GetUnit();
            UpdateHardSignalAttri(GetGPSAttri(), (HardwareChnHeader)m_Header, channel, group, bUpdate, SIGNAL_TYPE.SIGNAL_TYPE_GPS, false);
            // 单位由GPS类型决定（创建信号时已设置），不用通道的单位
            SetUnit(strUnit);
            if (!bUpdate)
            {
                ChangeSignalName(GetName() + "_" + GetGPSName(GetGPSAttri().m_nGPSType));
            }
        }

        /// <summary>
        /// 取出文件中的全部GPS记录（位置、参数）
        /// </summary>
        private List<KeyValuePair<long, GPS_PARAM>> ReadAllRecord()
        {
            List<KeyValuePair<long, GPS_PARAM>> lstRecord = new List<KeyValuePair<long, GPS_PARAM>>();
            long nPos, nCount;
            if (m_DataIndexProcess == null || m_DataOperator == null
                || !m_DataIndexProcess.ReadTotalDataIndex(m_DataOperator, out nPos, out nCount))
            {
                return lstRecord;
            }
            int nParamSize = Marshal.SizeOf(typeof(GPS_PARAM));
            byte[] aData;
            int nRead = m_DataOperator.ReadStaticData(0, nPos, (int)nCount, out aData);
            for (int i = 0; i < nRead && (i + 1) * (nParamSize + 8) <= aData.Length; i++)
            {
                int nOffset = i * (nParamSize + 8);
                GPS_PARAM param = (GPS_PARAM)ObjectBytesMutualConvert.BytesToObject(aData, nOffset + 8, nParamSize, typeof(GPS_PARAM));
                lstRecord.Add(new KeyValuePair<long, GPS_PARAM>(GetStaticRecordPos(aData, nOffset), param));
            }
            return lstRecord;
        }

        /// <summary>
        /// 相对时间dbTime（秒）对应的GPS绝对时间：取该时间之前最后一条时间有效的记录，加上时间差
        /// </summary>
        public bool GetGPSTime(double dbTime, out GpsTime gpstime)
        {
            gpstime = null;
            DateTime utc = DateTime.MinValue;
            double dbRecordTime = 0;
            uint nMicroSecond = 0;
            bool bFind = false;
            foreach (KeyValuePair<long, GPS_PARAM> record in ReadAllRecord())
            {
                double dbPosTime = record.Key / GetSampleFreq();
                DateTime time;
                if (dbPosTime > dbTime && bFind)
                {
                    break;
                }
                if (record.Value.GetUTCTime(out time))
                {
                    utc = time;
                    nMicroSecond = record.Value.nMicroSecond;
                    dbRecordTime = dbPosTime;
                    bFind = true;
                }
            }
            if (!bFind)
            {
                return false;
            }
            long nTotalUs = (long)Math.Round((dbTime - dbRecordTime) * 1e6) + nMicroSecond;
            long nSeconds = (long)Math.Floor(nTotalUs / 1e6);
            gpstime = new GpsTime();
            gpstime.time = utc.AddSeconds(nSeconds);
            gpstime.us = (int)(nTotalUs - nSeconds * 1000000);
            return true;
        }

        /// <summary>
        /// GPS绝对时间（DateTime.ToBinary）对应的相对时间（秒）：按该时间之前最后一条记录换算
        /// </summary>
        public bool GetRelativelyTime(long lGPSTime, out double dbTime)
        {
            dbTime = 0;
            DateTime target = DateTime.FromBinary(lGPSTime);
            bool bFind = false;
            foreach (KeyValuePair<long, GPS_PARAM> record in ReadAllRecord())
            {
                DateTime time;
                if (!record.Value.GetUTCTime(out time))
                {
                    continue;
                }
                DateTime recordTime = time.AddTicks(record.Value.nMicroSecond * 10L);
                if (recordTime.Ticks > target.Ticks && bFind)
                {
                    break;
                }
                dbTime = record.Key / GetSampleFreq() + (target.Ticks - recordTime.Ticks) / 1e7;
                bFind = true;
            }
            return bFind;
        }

        /// <summary>
        /// 回放时从文件解出本信号类型的值，X为位置换算的秒数
        /// </summary>
        public override long ReadStatDataFromFile(int nBlockIndex, long iStart, long iCount, out float[] lstYData, out float[] lstXData, out List<float[]> lstzdata)
        {
            if (m_SignalAttri.m_IsRealTime)
            {
                return base.ReadStatDataFromFile(nBlockIndex, iStart, iCount, out lstYData, out lstXData, out lstzdata);
            }
            lstzdata = new List<float[]>();
            byte[] aData;
            int nCount = ReadBytesDataFromFile(nBlockIndex, iStart, iCount, out aData);
            int nParamSize = Marshal.SizeOf(typeof(GPS_PARAM));
            if (nCount == 0 || aData.Length < nCount * (nParamSize + 8))
            {
                lstYData = new float[0];
                lstXData = new float[0];
                return 0;
            }
            lstYData = new float[nCount];
            lstXData = new float[nCount];
            for (int i = 0; i < nCount; i++)
            {
                int nOffset = i * (nParamSize + 8);
                GPS_PARAM param = (GPS_PARAM)ObjectBytesMutualConvert.BytesToObject(aData, nOffset + 8, nParamSize, typeof(GPS_PARAM));
                lstXData[i] = GetStaticRecordPos(aData, nOffset) / GetSampleFreq();
                lstYData[i] = GetGPSValue(param);
            }
            return nCount;
        }

        /// <summary>
        /// 按本信号的GPS类型取值，速度在单位为km/h时由m/s换算
        /// </summary>
        public float GetGPSValue(GPS_PARAM param)
        {
            switch (GetGPSAttri().m_nGPSType)
            {
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LONG:
                    return param.FilterUsePos.fltLONG;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_LAT:
                    return param.FilterUsePos.fltLAT;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_VISIBLECOUNT:
                    return param.nVisCount;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_ACTIVECOUNT:
                    return param.nTrackCount;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_HORVEL:
                    return "km/h".Equals(GetUnit()) ? param.fltVel3D * 3600 / 1000 : param.fltVel3D;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPS_TYPE_TEMPERATURE:
                    return param.fltTemperature;
                case (int)DHTypeDefine.GPS_SIGNAL_INDEX.GPSTYPE_GPSHEIGHT:
                    return param.FilterUsePos.fltGPSHeight;
                default:
                    return 0;
            }
        }
    }
}
