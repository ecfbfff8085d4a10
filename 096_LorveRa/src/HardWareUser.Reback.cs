/*
 * Wraps the m_HardWareControl device interface for replaying stored projects, listing linkable and
 * in-use channels, resending lost and audio data, reading trigger and sample-time info, and
 * downloading signal waveforms. Most methods follow one pattern: pack channel keys into XML, call
 * the device method with out parameters, then turn the returned XML or status code back into lists
 * or a bool. Some calls count any nonzero code as success, while others require exactly 1.
 * RebackData and RebackLostData keep progress flags and stored run objects in fields of the
 * partial class. RebackAudioData stores the start time that CheckGetAudioDataEnd later reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Channel;
using System.Windows.Forms;
using Algorithm;
using DHMedia;
using Common;
using WelviRex;

namespace LorveRa
{
    public partial class HardWareUser : IHardWareCtrl, Algorithm.IMTS, IWriteIO
    {
        public bool DeleteAllInstrumentInfo(int instrumentType, int interfaceType, string strPrjName)
        {
            int nRet = 0;
            // Any nonzero return code counts as success; only 0 reports failure.
            m_HardWareControl.DeleteInstrumentPrjFileEx(instrumentType, interfaceType, strPrjName, out nRet); ;
            if (nRet == 0) return false;
            return true;
        }

        public bool GetRebackPrjGroupInfo(string strTestName, List<Channel_Key> lstChnKey, out string strGroupInfo, out long tmTime, out int nTotalDataCount)
        {
            int nTime;
            int nRet;
            string strKey = Channel_Key.ConvertToXML(lstChnKey);
            m_HardWareControl.GetCallbackTestInfoEx(strTestName, strKey, out strGroupInfo, out nTime, out nTotalDataCount, out nRet);
            // Converts whole seconds since the Unix epoch to DateTime ticks: seconds times
            // 10,000,000 plus the epoch's tick count, 621355968000000000. The 10000000L literal
            // makes the product long, so large int values cannot overflow. For example, nTime = 60
            // gives 600,000,000 ticks past the epoch, one minute later.
            long tTime = nTime * 10000000L + 621355968000000000;
            // The DateTime has Kind Unspecified, so ToLocalTime treats it as UTC and shifts it by
            // the local offset. ToBinary then packs the ticks and the Local kind into one long,
            // which callers can restore with DateTime.FromBinary. The out time is set even when
            // nRet is 0.
            DateTime time = new DateTime(tTime);
            tmTime = time.ToLocalTime().ToBinary();
            if (nRet == 0) return false;
            return true;
        }

        public bool GetRebackPrjGroupInfo(int instrumentType, int interfaceType, string strTestName, List<Channel_Key> lstChnKey, out string strGroupInfo, out Int64 nSampleTime, out int nTotalDataCount)
        {
            int nTime;
            int nRet;
            string strKey = Channel_Key.ConvertToXML(lstChnKey);
            // Same as the overload above, but the device is chosen by instrument and interface
            // type. The time in the result is converted the same way.
            m_HardWareControl.GetMultiMacCallbackTestInfo(instrumentType, interfaceType, strTestName, strKey, out strGroupInfo, out nTime, out nTotalDataCount, out nRet);
            long tTime = nTime * 10000000L + 621355968000000000;
            DateTime time = new DateTime(tTime);
            nSampleTime = time.ToLocalTime().ToBinary();
            if (nRet == 0) return false;
            return true;
        }

        /**
        *@brief 获取当前连接的通道状态信息
        *@returns 当前连接的通道状态信息
        **/
        public List<Channel_Key> GetCanLinkMacInfo()
        {
            List<Channel_Key> lstKey;
            string strKey;
            m_HardWareControl.GetCanLinkMacInfo(out strKey);
            Channel_Key.ConvertXMLToC(strKey, out lstKey);
            // Linkable channel lists are sorted with Channel_Key.IPSort before they are returned.
            // The in-use (Exist) lists from the sibling methods are returned in device order.
            lstKey.Sort(Channel_Key.IPSort);
            return lstKey;
        }

        /**
        *@brief 获取现有任务的通道信息
        *@returns 当前任务的通道信息
        **/
        public List<Channel_Key_Value> GetExistLinkMacInfo()
        {
            List<Channel_Key_Value> lstKey;
            string strKey;
            m_HardWareControl.GetExistLinkMacInfo(out strKey);
            Channel_Key_Value.ConvertXMLToString(strKey, out lstKey);
            return lstKey;
        }

        /**
        *@brief 获取当前连接的通道状态信息
        *@returns 当前连接的通道状态信息
        **/
        public List<Channel_Key> GetCanLinkMacInfo(int instrumentType, int interfaceType)
        {
            List<Channel_Key> lstKey;
            string strKey;
            m_HardWareControl.GetCanLinkMacInfoEx(instrumentType, interfaceType, out strKey);
            Channel_Key.ConvertXMLToC(strKey, out lstKey);
            lstKey.Sort(Channel_Key.IPSort);
            return lstKey;
        }

        /**
        *@brief 获取现有任务的通道信息
        *@returns 当前任务的通道信息
        **/
        public List<Channel_Key_Value> GetExistLinkMacInfo(int instrumentType, int interfaceType)
        {
            List<Channel_Key_Value> lstKey;
            string strKey;
            m_HardWareControl.GetExistLinkMacInfoEx(instrumentType, interfaceType, out strKey);
            Channel_Key_Value.ConvertXMLToString(strKey, out lstKey);
            return lstKey;
        }

        public List<Channel_Key> GetCanLinkMacInfo(string serverIP)
        {
            List<Channel_Key> lstKey;
            string strKey;
            // Queries the channels on the server at serverIP rather than the local instrument,
            // then sorts them like the other overloads.
            m_HardWareControl.GetServerCanLinkMacInfo(serverIP, out strKey);
            Channel_Key.ConvertXMLToC(strKey, out lstKey);
            lstKey.Sort(Channel_Key.IPSort);
            return lstKey;
        }

        public List<Channel_Key_Value> GetExistLinkMacInfo(string serverIP)
        {
            List<Channel_Key_Value> lstKey;
            string strKey;
            m_HardWareControl.GetServerExistLinkMacInfo(serverIP,out strKey);
            Channel_Key_Value.ConvertXMLToString(strKey, out lstKey);
            return lstKey;
        }

        /**
        *@brief 续传丢失数据
        *@returns 续传操作返回值
        **/
        public bool RebackLostData()
        {
            int nRet;
            m_HardWareControl.RebackLostData(out nRet);
            // Only a return code of exactly 1 counts as success here, and the result is also kept
            // in m_bRebackLostDataStatus.
            m_bRebackLostDataStatus = nRet == 1;
            return m_bRebackLostDataStatus;
        }

        //在线通道组有丢失、需续传的数据
        public bool IsExistLostDataNeedReback()
        {
            return m_OnlineGroupChannelManage.IsExistLostData();
        }

        /**
        *@brief 设置续传过滤条件
        *@param bFilter 是否过滤
        *@param keyValue 续传通道
        *@returns 无
        **/
        public void SetRebackFilter(bool bFilter, Channel_Key_Value keyValue)
        {
            int filter;
            // The device takes a list, so the single channel is wrapped in a one-element list
            // before XML conversion. The returned code is not checked, so this method cannot
            // report failure.
            List<Channel_Key_Value> lstKey = new List<Channel_Key_Value>();
            filter = bFilter ? 1 : 0;
            lstKey.Add(keyValue);
            string strXML = Channel_Key_Value.ConvertListToXML(lstKey);
            int nRet;
            m_HardWareControl.SetRebackFilterInfo(filter, strXML, out nRet);
        }

        /**
        *@brief 重传数据
        *@param run 当前解析对象
        *@param rebackgroupmanage 续传任务对象
        *@param lstkey 选中需要续传的通道列表
        *@returns 续传操作返回值
        **/
        public bool RebackData(int instrumentType, int interfaceType, IRun run, string strRunName, GroupChannelManage rebackgroupmanage, List<Channel_Key_Value> lstkey)
        {
            // While a resend is in progress, further calls return true at once and leave the
            // stored run, manager and analysis objects unchanged.
            if (m_bRebackDataStatus)  //是否在续传数据中
                return true;
            // The run, group manager, time analysis and event collector are stored before the
            // device call. They therefore stay replaced even if the call returns 0 and the method
            // reports failure.
            m_RebackRun = run;
            m_RebackGroupChannelmanage = rebackgroupmanage;
            // The "as" cast leaves m_RebackAnalysisTime null if the run's time analysis is not an
            // AnalysisTime.
            m_RebackAnalysisTime = run.GetITimeAnalysis() as AnalysisTime;
            m_RebackEventCollect = run.GetEventCollect();
            string strKey = Channel_Key_Value.ConvertListToXML(lstkey);
            int nRet = 0;
            m_HardWareControl.CallbackDataEx(instrumentType, interfaceType, strRunName, strKey, out nRet);
            if (nRet == 0)
            {
                return false;
            }
            // The in-progress flag is set only after the device accepts the request.
            m_bRebackDataStatus = true;
            return true;
        }   

        /**
        *@brief 获取摄像头信息
        *@returns 摄像头信息序列化后字符串
        **/
        private string GetCameraInfo()
        {
            string strCamera;
            // Camera XML is built only when VIDEO_ID matches CameraInfo.ADD_IN_ID. Any other value
            // yields an empty string.
            if (VIDEO_ID.CompareTo(CameraInfo.ADD_IN_ID) != 0)
            {
                strCamera = "";
            }
            else
            {
                List<CameraInfo> lstCamera = Video.GetListCamera();
                strCamera = CameraInfo.ConvertToXML(lstCamera);
            }
            return strCamera;
        }

        /**
        *@brief 根据当前采集情况刷新界面中的采集状态按钮
        *@param bTrig 触发采集状态
        *@param bPause 暂停状态
        *@returns 无
        **/
        public void ChangeSampleStatus(bool bTrig, bool bPause)
        {
            // Passes the trigger and pause states to the shared m_CheckSampleStatus object, which
            // GetCheckSampleStatus hands out.
            m_CheckSampleStatus.SetTrig(bTrig);
            m_CheckSampleStatus.SetPause(bPause);
        }

        /**
        *@brief 获取监测采集状态类
        *@returns 监测采集状态类
        **/
        public CheckSampleStatus GetCheckSampleStatus()
        {
            return m_CheckSampleStatus;
        }

        /**
        *@brief 获取DemoWedge参数
        *@return 参数列表
        **/
        public List<DemoWaveParam> GetDemoWaveParam()
        {
            string strParam = "";
            int nCount;
            m_HardWareControl.GetDemoWaveParam(out strParam, out nCount);
            // A zero count returns a new empty list without parsing strParam.
            if (nCount == 0)
                return new List<DemoWaveParam>();
            WaveParamManage waveParam = new WaveParamManage();
            waveParam.SetWaveParamXML(strParam);
            // Returns the parser's own list field, not a copy.
            return waveParam.m_lstDemoWaveParam;
        }

        /**
        *@brief 获取即将采集的采集板时间
        *@param nTime 采集时间
        *@returns 获取即将采集的采集板时间操作是否成功
        **/
        public bool GetMacSampleTime(out int nTime)
        {
            string keypara;
            int nRet;
            List<Channel_Key_Value> lstBool;
            int i;
            bool bResult = true;
            nTime = 0;
            m_HardWareControl.GetAllSampleTime(out keypara, out nRet);
            // On failure, or when the XML holds no channels, the method returns false and nTime
            // stays 0.
            if (nRet == 0)
                return false;
            Channel_Key_Value.ConvertXMLToString(keypara, out lstBool);
            if (lstBool.Count <= 0)
            {
                return false;
            }
            // Each entry's m_bStatus holds a board's sample time, and the smallest is reported.
            // For example, values 5, 3 and 8 give nTime = 3.
            nTime = lstBool[0].m_bStatus;
            i = 0;
            while (i < lstBool.Count)
            {
                if (lstBool[i].m_bStatus < nTime)
                {
                    nTime = lstBool[i].m_bStatus;
                }
                i++;
            }
            return bResult;
        }

        /**
        *@brief 检测当前页面是否存在音频文件
        *@returns 当前页面是否存在音频文件
        **/
        public bool IsExistAudioData(string strRunName)
        {
            int nRet;
            m_HardWareControl.CheckExistAudioData(strRunName, out nRet);
            // The run counts as having audio data only when the device returns exactly 1.
            return nRet == 1;
        }

        /**
        *@brief 续传音频数据
        *@returns 续传操作是否成功
        **/
        public bool RebackAudioData(string strRunName)
        {
            int nRet;
            // The time is recorded before the request, even if it fails. CheckGetAudioDataEnd
            // hands it out as the last data time.
            m_LastRebackAudioTime = DateTime.Now;
            m_HardWareControl.RebackAudioData(strRunName, out nRet);
            if (nRet == 1)
                return true;
            return false;
        }

        /**
        *@brief 检测续传音频操作是否执行结束
        *@param lastdatatime 上次获取音频数据的时间
        *@returns 续传操作是否执行结束
        **/
        public bool CheckGetAudioDataEnd(out DateTime lastdatatime)
        {
            int nRet;
            // lastdatatime is filled from the stored field whatever the device returns.
            lastdatatime = m_LastRebackAudioTime;
            m_HardWareControl.CheckRebackAudioEnd(out nRet);
            if (nRet == 1)
                return true;
            return false;
        }

        public bool GetSupportExtraTrigInfo(out List<ExtraTrigInfo> lstTrigInfo)
        {
            string strKey;
            lstTrigInfo = new List<ExtraTrigInfo>();
            // Each returned entry becomes one ExtraTrigInfo: m_bStatus gives the trigger type and
            // m_strPath gives the name.
            m_HardWareControl.GetExtraTrigSupportType(out strKey);
            List<Channel_Key_Value> lstKey;
            Channel_Key_Value.ConvertXMLToString(strKey, out lstKey);
            int i = 0;
            while (i < lstKey.Count)
            {
                ExtraTrigInfo trigInfo = new ExtraTrigInfo();
                trigInfo.nTrigType = lstKey[i].m_bStatus;
                trigInfo.strTrigName = lstKey[i].m_strPath;
                lstTrigInfo.Add(trigInfo);
                i++;
            }
            // True only when the device reports at least one supported trigger type.
            bool bResult = lstTrigInfo.Count > 0;
            return bResult;
        }

        public bool GetTeamSupportExtraTrigInfo(int teamID, out List<ExtraTrigInfo> lstTrigInfo)
        {
            string strKey = null;
            lstTrigInfo = new List<ExtraTrigInfo>();
            // Same mapping as GetSupportExtraTrigInfo, restricted to the team given by teamID.
            m_HardWareControl.GetTeamExtraTrigSupportType(teamID, out strKey);
            List<Channel_Key_Value> lstKey;
            Channel_Key_Value.ConvertXMLToString(strKey, out lstKey);
            int i = 0;
            while (i < lstKey.Count)
            {
                ExtraTrigInfo trigInfo = new ExtraTrigInfo();
                trigInfo.nTrigType = lstKey[i].m_bStatus;
                trigInfo.strTrigName = lstKey[i].m_strPath;
                lstTrigInfo.Add(trigInfo);
                i++;
            }
            bool bResult = lstTrigInfo.Count > 0;
            return bResult;
        }

        /// <summary>
        /// 执行预处理下发信号波形
        /// </summary>
        /// <returns>当前页面负载</returns>
        public int PrePareDownSignalData(Channel_Key_Value key)
        {
            List<Channel_Key_Value> lstKey = new List<Channel_Key_Value>();
            lstKey.Add(key);
            string strKey = Channel_Key_Value.ConvertListToXML(lstKey);
            int loadCount = 0;
            // Returns the load count reported by the device for the one channel. DownSignalData
            // can then send the waveform.
            m_HardWareControl.PrePareDownLoadSignalData(strKey, out loadCount);
            int totalLoadCount = loadCount;
            return totalLoadCount;
        }

        public bool DownSignalData(Channel_Key key, float[] data)
        {
            List<Channel_Key> lstKey;
            lstKey = new List<Channel_Key>();
            lstKey.Add(key);
            string strKey = Channel_Key.ConvertToXML(lstKey);
            StringBuilder strValue = new StringBuilder();
            int i;
            i = 0;
            // Joins the samples with "|" and no trailing separator. For example, {1.5, 2, 3}
            // becomes "1.5|2|3". Each float is formatted with the current culture, which sets the
            // decimal separator. An empty array sends an empty string.
            while (i < data.Length)
            {
                if (i != data.Length - 1)
                {
                    strValue.Append(data[i] + "|");
                }
                else
                {
                    strValue.Append(data[i]);
                }
                i++;
            }
            int nRet = 0;
            m_HardWareControl.DownLoadSignalData(strKey, strValue.ToString(), out nRet);
            // Only a return code of 1 counts as a successful download.
            if (nRet == 1)
            {
                return true;
            }
            return false;
        }

        /**
        *@brief 改变无线状态
        *@param bWireless 是否为无线状态
        *@returns 无
        **/
        public void ChangeWireless(bool bWireless)
        {
            // The device takes the wireless state as 0 or 1. The online channel group manager is
            // then updated with the same state.
            m_HardWareControl.WireLessChange(bWireless == false ? 0 : 1);
            m_OnlineGroupChannelManage.ChangeWireless(bWireless);
        }

        /**
        *@brief 采集仪是否支持读取TEDS
        *@returns 采集仪是否支持读取TEDS
        **/
        public bool IsSupportTEDS()
        {
            int nRet;
            m_HardWareControl.IsSupportReadTedsSensor(out nRet);
            return nRet == 1;
        }

        /**
        *@brief 采集仪是否支持计算传感器数据正负值
        *@returns 采集仪是否支持计算传感器数据正负值
        **/
        public bool IsSupportPositive()
        {
            int nRet;
            m_HardWareControl.IsSupportPositive(out nRet);
            // Only a return code of exactly 1 means the instrument supports signed sensor values.
            if (nRet == 1)
                return true;
            return false;
        }

        /**
        *@brief 更新MemeterFile
        *@returns 无
        **/
        public void UpdateMemeter()
        {
            int nRet;
            // The device return code is ignored, and UpdateAllSignal runs whether or not the file
            // update succeeded.
            m_HardWareControl.UpdateQueryInfoFile(out nRet);
            UpdateAllSignal();
        }

        /**
        *@brief 更新试验材料
        *@returns 无
        **/
        public void UpdateMaterial()
        {
            int nRet;
            // As in UpdateMemeter, the result is not checked before all signals are refreshed.
            m_HardWareControl.UpdateMaterialFile(out nRet);
            UpdateAllSignal();
        }
    }
}
