/*
 * Builds display Signals from SQL data. CreateSignal sets the signal's attributes, then fills it
 * either with database values when TrendType is 0 or with a fitted trend of another signal's
 * buffer. TrendType must be set before CreateSignal, because the name, the serial number and the
 * fill path all read it. GetTrendConvert produces such a trend copy of the current signal.
 * CreateFrequeSignal builds a mode frequency signal in the same way as the database fill. EndTime
 * holds the covered span in seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using Display;
using TalveDor;
using ObdeVio;

namespace ViewControl
{
    public class SignalConvert
    {
        public Signal m_Signal;
        private int m_DataType;
        private int m_ID;
        /// <summary>
        /// One Random is shared by all instances. Next(15) picks a default color index from 0 to
        /// 14.
        /// </summary>
        private static Random m_Random = new Random();

        public int GetDataType()
        {
            return m_DataType;
        }

        public int TrendType { get; set; }

        /// <summary>
        /// When isSelectTime is true, both start and end must have values, because the fill reads
        /// them through Value.
        /// </summary>
        public Signal CreateSignal(int id, int machineID, int chnID, int cellID, int dataType, DataBuffer data = null, bool isSelectTime = false, DateTime? start = null, DateTime? end = null)
        {
            m_ID = id;
            m_Signal = new Signal();
            m_Signal.GetAttri().m_StateValid = 0;
            m_Signal.SetMacAndChnID(machineID, chnID, machineID, chnID, cellID);

            m_Signal.SetColor(GraphAttribute.GetDefaultColor(m_Random.Next(15)).ToArgb());
            float max = 10, min = -10;
            // Coordinates start at 10 and -10, and the config's alarm range overrides them when
            // present.
            SQLManager.GetMaxMinCoordValue(0, out max, out min);
            m_Signal.SetMaxMinCoordValue(max, min);
            m_Signal.SetSignalType(17);//统计值类型
            m_Signal.SetSampleFreq(1000, 1);
            m_Signal.SetDataBuffer(new DataBuffer(2));
            // The serial number joins the IDs, the data type and the trend type. Machine 0,
            // channel 2, cell 1, data type 3 and trend 0 give "0-2-1-3-0".
            m_Signal.SetSerialNumber(string.Format("{0}-{1}-{2}-{3}-{4}", new object[] { machineID, chnID, cellID, dataType, TrendType }));

            string fullchnname = RenderSignalName(chnID, machineID, dataType, TrendType);
            m_Signal.GetAttri().SetSignalName(fullchnname);
            m_Signal.GetAttri().m_IsRealTime = true;//实时信号
            m_Signal.SetOnLineStatus(true);//在线状态
            m_Signal.Reset();

            // Trend type 0 loads points from the database. Any other trend type fits a trend to
            // the given buffer.
            if (TrendType == 0)
                FillAlData(id, dataType, isSelectTime, start, end);
            else
                FillTrendData(data);
            // The data type is recorded only after the fill, and GetTrendConvert reads it back
            // through GetDataType.
            m_DataType = dataType;
            return m_Signal;
        }

        /// <summary>
        /// Machine and channel IDs become one-based, and channels below 10 get a leading zero.
        /// Machine 0, channel 4, data type 2 and trend 1 give "AI1-05-Stat-Rms-Line". Data types
        /// and trend types outside the listed cases add no suffix.
        /// </summary>
        public string RenderSignalName(int chnId, int mId, int dataType,int trendType)
        {
            mId++;
            chnId++;
            string signalName = ("AI" + mId.ToString())+"-"+(chnId < 10 ? ("0"+chnId.ToString()) : chnId.ToString());
            switch (dataType)
            { 
                case 1:
                    signalName += "-Stat-Ave";
                    break;
                case 2:
                    signalName += "-Stat-Rms";
                    break;
                case 3:
                    signalName += "-Stat-Max";
                    break;
                case 4:
                    signalName += "-Stat-Min";
                    break;
            }
            switch (trendType)
            { 
                case 1:
                    signalName += "-Line";
                    break;
                case 2:
                    signalName += "-Conic";
                    break;
            }
            return signalName;
        }

        /// <summary>
        /// The first point's time is stored as the signal's sample time. Each later point is saved
        /// at its offset in whole seconds from that first point. EndTime is the span from the
        /// earliest to the latest time. Times 10:00:00, 10:00:30 and 10:01:05 are saved at 0, 30
        /// and 65, and EndTime becomes 65.
        /// </summary>
        private void FillAlData(int nid,int dataType, bool isSelectTime=false,DateTime? start=null,DateTime? end=null)
        { 
            List<KeyValuePair<DateTime,float>> list= isSelectTime ? SQLManager.Current.ReadSignalData(nid, dataType, start.Value, end.Value) :  SQLManager.Current.ReadSignalData(nid,dataType);
            // The analysis block size is set to the number of points before any point is saved.
            m_Signal.SetAnalysisBlockSize(list.Count);
            DateTime minTime = new DateTime();
            DateTime maxTime = new DateTime();
            for (int i = 0; i < list.Count; i++)
			{
                int time = 0;
                if (i > 0)
                {
                    time = (int)(list[i].Key - list[0].Key).TotalSeconds;
                    if (list[i].Key < minTime)
                        minTime = list[i].Key;
                    if (list[i].Key > maxTime)
                        maxTime = list[i].Key;
                }
                else
                {
                    m_Signal.SetSampleTime(list[i].Key.ToBinary());
                    minTime = list[i].Key;
                    maxTime = list[i].Key;
                }
                m_Signal.SaveStatDataToBuffer(0, 0, list[i].Value, time, null, false);
            }
            EndTime = (maxTime - minTime).TotalSeconds;
        }

        private void FillTrendData(DataBuffer data)
        {
            // Int32.MaxValue asks the source buffer for all of its stored statistic points.
            const int count = Int32.MaxValue;
            List<STATDATA> valueList = new List<STATDATA>();
            data.GetLastStatData(count, out valueList);
            int rightCount = valueList.Count;
            float[] rex;
            float[] rey;
            TrendlineHelper.ConvertToTrendData(TrendType, valueList, out rex, out rey);
            for (int i = 0; i < rightCount; i++)
            {
                // Each point keeps its original time as x and takes the fitted trend value as y.
                m_Signal.SaveStatDataToBuffer(0, 0, rey[i], rex[i], null, false);
            }
        }

        /// <summary>
        /// Builds a new convert whose signal is the fitted trend of this signal's buffer. EndTime
        /// and TrendType are set before CreateSignal, so the trend fill path and trend name are
        /// used. The sample time and coordinate range are then copied from this signal.
        /// </summary>
        public SignalConvert GetTrendConvert(int trendType,bool isFreq=false)
        { 
            SignalConvert convert = new SignalConvert();
            convert.EndTime = this.EndTime;
            convert.TrendType = trendType;
            var signal = convert.CreateSignal(m_ID, m_Signal.GetMachineID(), m_Signal.GetMacChnID(), m_Signal.GetMacCellID(), GetDataType(), m_Signal.GetDataBuffer());
            signal.SetSampleTime(m_Signal.GetStartSampleTime(0));
            signal.SetMaxMinCoordValue(m_Signal.GetMaxCoordValue(), m_Signal.GetMinCoordValue());
            if (isFreq)
            {
                // With isFreq, the name becomes "ModeFreque-Line" for trend type 1 and
                // "ModeFreque-Conic" for any other trend type, and the unit is Hz.
                signal.GetAttri().SetSignalName("ModeFreque-"+(trendType==1 ? "Line" : "Conic"));
                signal.SetUnit("Hz");
            }
            return convert;
        }

        public double EndTime { get; set; }

        public void CloseSignal()
        { 
            // The buffer data is cleared before the signal is closed.
            m_Signal.ClearBufferData();
            m_Signal.Close();
        }

        /// <summary>
        /// Builds a mode frequency signal from the direction and rank given. It uses the frequency
        /// coordinate range, where min defaults to 0, and fills it the same way as FillAlData. The
        /// stored ID and data type are left as they were.
        /// </summary>
        public Signal CreateFrequeSignal(int nDirect,int nRank, bool isSelectTime = false,DateTime? start=null,DateTime? end=null)
        { 
            m_Signal = new Signal();
            m_Signal.GetAttri().m_StateValid = 0;
            m_Signal.SetColor(GraphAttribute.GetDefaultColor(m_Random.Next(15)).ToArgb());
            float max = 10,min=0;
            SQLManager.GetMaxMinCoordValue(1, out max, out min);
            m_Signal.SetMaxMinCoordValue(max, min);
            m_Signal.SetSignalType(17);//统计值类型
            m_Signal.SetSampleFreq(1000, 1);
            m_Signal.SetUnit("Hz");
            m_Signal.SetDataBuffer(new DataBuffer(2));
            m_Signal.GetAttri().SetSignalName("ModeFreque");
            m_Signal.GetAttri().m_IsRealTime = true;//实时信号
            m_Signal.SetOnLineStatus(true);//在线状态
            m_Signal.Reset();
            List<KeyValuePair<DateTime, float>> list = isSelectTime ? SQLManager.Current.ReadModeFreque(nDirect,nRank,start.Value,end.Value) : SQLManager.Current.ReadModeFreque(nDirect,nRank);
            m_Signal.SetAnalysisBlockSize(list.Count);
            DateTime minTime = new DateTime();
            DateTime maxTime = new DateTime();
            for (int i = 0; i < list.Count; i++)
            {
                int time = 0;
                if (i > 0)
                {
                    time = (int)(list[i].Key - list[0].Key).TotalSeconds;
                    if (list[i].Key < minTime)
                        minTime = list[i].Key;
                    if (list[i].Key > maxTime)
                        maxTime = list[i].Key;
                }
                else
                {
                    m_Signal.SetSampleTime(list[i].Key.ToBinary());
                    minTime = list[i].Key;
                    maxTime = list[i].Key;
                }
                m_Signal.SaveStatDataToBuffer(0, 0, list[i].Value, time, null, false);
            }
            EndTime = (maxTime - minTime).TotalSeconds;
            return m_Signal;
        }
    }
}
