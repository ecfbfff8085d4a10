/*
 * Holds one measurement setup: the environment readings, the chosen big and small project indexes,
 * the display sizes and an ordered list of TableParam objects. The constructor builds one table
 * per CommonDefine.TableCount and loads the small-project list for big index 0. PrepareSample
 * attaches four signals to each table and resets it. DealOneData then passes one sample range,
 * with the project indexes, to every table. SaveLayOut and LoadLayOut write and read all of this
 * as XML, together with the static CommonDefine state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Algorithm;

namespace ViewControl
{
    public class PlaneChannelParam:INotifyPropertyChanged
    {
        /// <summary>
        /// Child element names used by both SaveLayOut and LoadLayOut, so changing one breaks
        /// loading of files saved earlier.
        /// </summary>
        public const string XML_PlaneChannelParam = "PlaneChannelParam";
        private const string XML_Date = "Date";
        private const string XML_Temperature = "Temperature";
        private const string XML_Hummity = "Hummity";
        private const string XML_Atmosphere = "Atmosphere";
        private const string XML_BigProjectIdx = "BigProjectIdx";
        private const string XML_SmallProjectIdx = "SmallProjectIdx";
        private const string XML_Table = "Table";
        private const string XML_CommonDefine = "CommonDefine";
        private const string XML_LineIdx = "LineIndex";
        private const string XML_MeasurePointIdx = "MeasurePointIdx";
        private const string XML_ShowLineHeight = "ShowLineHeight";
        private const string XML_ShowLineWidth = "ShowLineWidth";

        /// <summary>
        /// Setters raise PropertyChanged so bound views update; LoadLayOut writes the backing
        /// fields directly, which raises no event.
        /// </summary>
        public string Date { get { return _Date; } set { _Date = value; OnPropertyChanged(XML_Date); } }
        public string Temperature { get { return _Temperature; } set { _Temperature = value; OnPropertyChanged(XML_Temperature); } }
        public string Humidity { get { return _Humidity; } set { _Humidity = value; OnPropertyChanged("Humidity"); } }
        public string Atmosphere { get { return _Atmosphere; } set { _Atmosphere = value; OnPropertyChanged(XML_Atmosphere); } }
        private string _Date;
        private string _Temperature;
        private string _Humidity;
        private string _Atmosphere;
        /// <summary>
        /// Indexes are matched against ProjectInfo.Index, not list positions; m_BigProjectIdx also
        /// chooses the list in RefreshSmallProject (0, 1 or 2).
        /// </summary>
        public int m_BigProjectIdx = 0;
        public int m_SmallProjectIdx = 0;

        //初始化状态
        public int m_LineIdx = 0;
        public int m_MeasrePointIdx = 0;
        public double m_ShowLineHeight = 300;
        public double m_ShowLineWidth = 500;


        public List<TableParam> m_lstTableParam;//按照一定顺序存储表格
        public int m_CurrentTableId = 0;//记录当前使用的线圈为哪一种型号,必须匹配

        /// <summary>
        /// Raises the event for IsOffStatus too, because that property is computed from the same
        /// field and has no setter.
        /// </summary>
        public bool IsOnStatus { get { return _IsOnStatus; } set { 
            _IsOnStatus = value;
            OnPropertyChanged("IsOnStatus");
            OnPropertyChanged("IsOffStatus");
        } }
        private bool _IsOnStatus = false;

        public bool IsOffStatus { get { return !_IsOnStatus; } }

        public List<ProjectInfo> BigProjectItems { get { return _BigProject; } set { _BigProject = value; OnPropertyChanged("BigProject"); } }
        public List<ProjectInfo> SmallProjectItems { get { return _SmallProject; } set { _SmallProject = value; OnPropertyChanged("SmallProjectItems"); } }
        private List<ProjectInfo> _BigProject;
        private List<ProjectInfo> _SmallProject;

        /// <summary>
        /// Needs an entry in SmallProjectItems whose Index equals m_SmallProjectIdx; otherwise
        /// GetSmallProject returns null and reading CliqueValue throws.
        /// </summary>
        public float GetSamllProjectCliqueValue()
        {
            return GetSmallProject().CliqueValue;
        }

        public event Action RefreshChartView;
        /// <summary>
        /// Tables get IDs 0 to TableCount-1 in list order, and each name is the localized text with
        /// the 1-based number appended.
        /// </summary>
        public PlaneChannelParam()
        {
            m_lstTableParam = new List<TableParam>();
            for(int i=0;i<CommonDefine.TableCount;i++)
            {
                TableParam F = new TableParam();
                F.ID = i;
                F.TableName = ObdeVio.MultiLanguage.GetText(51463) + (i + 1).ToString();
                m_lstTableParam.Add(F);
            }
            m_CurrentTableId = 0;

            BigProjectItems = CommonDefine.AllBigProject;

            SmallProjectItems = new List<ProjectInfo>();
            m_LineIdx = 0;
            m_MeasrePointIdx = 0;
            m_ShowLineHeight = 300;
            m_ShowLineWidth = 500;
            // Runs last so it replaces the empty list set above with the list for big index 0.
            RefreshSmallProject();
        }

        /// <summary>
        /// Call this after changing m_BigProjectIdx so that SmallProjectItems matches it.
        /// </summary>
        public void RefreshSmallProject()
        {
            switch (m_BigProjectIdx)
            {
                case 0:
                    SmallProjectItems = CommonDefine.LeftProject;
                    break;
                case 1:
                    SmallProjectItems = CommonDefine.RightProject;
                    break;
                case 2:
                    SmallProjectItems = CommonDefine.DoubleProject;
                    break;
                // With a null list, GetSmallProjectName, GetSmallProject and the methods that use
                // them throw when they enumerate it.
                default:
                    SmallProjectItems = null;
                    break;
            }
        }

        /// <summary>
        /// Linear search by Index; returns an empty string when no entry matches.
        /// </summary>
        public string GetBigProjectName()
        {
            string s = "";
            foreach (ProjectInfo info in BigProjectItems)
            {
                if (info.Index == m_BigProjectIdx)
                {
                    s = info.Text;
                    break;
                }
            }
            return s;
        }

        public string GetSmallProjectName()
        {
            string s = "";
            foreach (ProjectInfo info in SmallProjectItems)
            {
                if (info.Index == m_SmallProjectIdx)
                {
                    s = info.Text;
                    break;
                }
            }
            return s;
        }

        /// <summary>
        /// Returns the first entry whose Index matches, or null when none does.
        /// </summary>
        private ProjectInfo GetSmallProject()
        {
            ProjectInfo p = null;
            foreach (ProjectInfo info in SmallProjectItems)
            {
                if (info.Index == m_SmallProjectIdx)
                {
                    p = info;
                    break;
                }
            }
            return p;
        }

        /// <summary>
        /// Changes the shared ProjectInfo object in the CommonDefine list, so the new threshold is
        /// seen wherever that list is used, including GetCliqueValue.
        /// </summary>
        public void SetCurrentProjectCliqueValue(float value)
        {
            ProjectInfo p = GetSmallProject();
            p.CliqueValue = value;
        }

        /// <summary>
        /// Reads straight from the CommonDefine lists and ignores the instance's current indexes;
        /// for example, bigIdx 5 leaves lst empty, so 40 is returned.
        /// </summary>
        public float GetCliqueValue(int bigIdx, int smallIdx)
        {
            //按照大小工程的整型id,找到其中的小工程对应的门槛值,没有则返回40
            float result = 40;
            List<ProjectInfo> lst = new List<ProjectInfo>();
            switch (bigIdx)
            {
                case 0:
                    lst = CommonDefine.LeftProject;
                    break;
                case 1:
                    lst = CommonDefine.RightProject;
                    break;
                case 2:
                    lst = CommonDefine.DoubleProject;
                    break;
            }
            foreach (ProjectInfo info in lst)
            {
                if (info.Index == smallIdx)
                {
                    result = info.CliqueValue;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Sets IsOnStatus to false first, then fills the X1, Y1, X2 and Y2 signals of each table
        /// and resets it.
        /// </summary>
        public void PrepareSample(List<Signal> lstSignal)
        {
            IsOnStatus = false;
            for (int i = 0; i < m_lstTableParam.Count;i++ )
            {
                TableParam F = m_lstTableParam[i];
                // Each machine serves 16 tables with 4 channels each, which is 64 channels in all.
                int machineid = i / 16;
                // The channel is i*4 minus 64*machineid, plus 0 to 3; for table 17, machineid is
                // 1, so channels 4 to 7 on machine 1 are used. If no signal matches, the table
                // keeps whatever signal it held before.
                Signal curSignal = lstSignal.Find(X => X.GetChannelID() == i * 4-64*machineid && X.GetMachineID() == machineid);
                if (curSignal != null)
                {
                    //1线圈的数据
                    F.m_SignalX1 = curSignal;
                }
                curSignal = lstSignal.Find(X => X.GetChannelID() == i * 4 + 1 - 64 * machineid && X.GetMachineID() == machineid);
                if (curSignal != null)
                {
                    //1线圈的数据
                    F.m_SignalY1 = curSignal;
                }
                curSignal = lstSignal.Find(X => X.GetChannelID() == i * 4 + 2 - 64 * machineid && X.GetMachineID() == machineid);
                if (curSignal != null)
                {
                    //2线圈的数据
                    F.m_SignalX2 = curSignal;
                }
                curSignal = lstSignal.Find(X => X.GetChannelID() == i * 4 + 3 - 64 * machineid && X.GetMachineID() == machineid);
                if (curSignal != null)
                {
                    //2线圈的数据
                    F.m_SignalY2 = curSignal;
                }
                F.Reset();
            }
        }
        /// <summary>
        /// A value of -1 for bigIndex or smallIndex means the current m_BigProjectIdx or
        /// m_SmallProjectIdx is used.
        /// </summary>
        public void DealOneData(SampleEvent startEvent, SampleEvent endEvent, int bigIndex=-1, int smallIndex=-1)
        {
            //遍历计算所有表格
            long startPos = startEvent.m_nEventPos;
            // The end event is counted too, so events at positions 100 and 149 give a count of 50.
            long count = endEvent.m_nEventPos - startPos + 1;
            foreach(TableParam F in m_lstTableParam)
            {
                F.UpdateData(startPos, count, bigIndex == -1 ? m_BigProjectIdx : bigIndex, smallIndex == -1 ? m_SmallProjectIdx : smallIndex);
            }
        }
        /// <summary>
        /// Matches by ID rather than position and returns null when no table has m_CurrentTableId,
        /// which can happen after loading a file with different IDs.
        /// </summary>
        public TableParam GetCurrentTableParam()
        {
            return m_lstTableParam.Find(F=>F.ID==m_CurrentTableId);
        }
        public TableParam GetTableParamById(int tableid)
        {
            return m_lstTableParam.Find(F => F.ID == tableid);
        }
        /// <summary>
        /// Writes scalar values first, then one Table element per table in list order, and finally
        /// one CommonDefine element with the shared static settings.
        /// </summary>
        public void SaveLayOut(System.Xml.XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_Date, Date);
            ObdeVio.ExtFun.AddChild(element, XML_Temperature, Temperature);
            ObdeVio.ExtFun.AddChild(element, XML_Hummity, Humidity);
            ObdeVio.ExtFun.AddChild(element, XML_Atmosphere, Atmosphere);

            ObdeVio.ExtFun.AddChild(element, XML_BigProjectIdx, m_BigProjectIdx);
            ObdeVio.ExtFun.AddChild(element, XML_SmallProjectIdx, m_SmallProjectIdx);
            ObdeVio.ExtFun.AddChild(element, XML_LineIdx, m_LineIdx);
            ObdeVio.ExtFun.AddChild(element, XML_MeasurePointIdx, m_MeasrePointIdx);
            ObdeVio.ExtFun.AddChild(element, XML_ShowLineHeight, m_ShowLineHeight);
            ObdeVio.ExtFun.AddChild(element, XML_ShowLineWidth, m_ShowLineWidth);
            foreach(TableParam F in m_lstTableParam)
            {
                System.Xml.XmlElement childElement = element.OwnerDocument.CreateElement(XML_Table);
                F.SaveLayOut(childElement);
                element.AppendChild(childElement);
            }
            {
                System.Xml.XmlElement childElement = element.OwnerDocument.CreateElement(XML_CommonDefine);
                CommonDefine.SaveLayOut(childElement);
                element.AppendChild(childElement);
            }
        }
        /// <summary>
        /// Each value is read by element name. Tables are rebuilt in the order the Table elements
        /// appear, so after loading, the list and its IDs come from the file and not from the
        /// constructor.
        /// </summary>
        public void LoadLayOut(System.Xml.XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, XML_Date, ref _Date);
            ObdeVio.ExtFun.GetValue(node, XML_Temperature, ref _Temperature);
            ObdeVio.ExtFun.GetValue(node, XML_Hummity, ref _Humidity);
            ObdeVio.ExtFun.GetValue(node, XML_Atmosphere, ref _Atmosphere);

            ObdeVio.ExtFun.GetValue(node, XML_BigProjectIdx, ref m_BigProjectIdx);
            ObdeVio.ExtFun.GetValue(node, XML_SmallProjectIdx, ref m_SmallProjectIdx);
            ObdeVio.ExtFun.GetValue(node, XML_LineIdx, ref m_LineIdx);
            ObdeVio.ExtFun.GetValue(node, XML_MeasurePointIdx, ref m_MeasrePointIdx);
            ObdeVio.ExtFun.GetValue(node, XML_ShowLineHeight, ref m_ShowLineHeight);
            ObdeVio.ExtFun.GetValue(node, XML_ShowLineWidth, ref m_ShowLineWidth);

            // Clearing first means a node without Table elements leaves the list empty.
            m_lstTableParam.Clear();
            System.Xml.XmlNodeList childNodes = node.SelectNodes(XML_Table);
            if (childNodes != null)
            {
                for (int i = 0; i < childNodes.Count; i++)
                {
                    TableParam F = new TableParam();
                    F.LoadLayOut(childNodes[i]);
                    m_lstTableParam.Add(F);
                }
            }
            // This updates static CommonDefine state, so every PlaneChannelParam instance sees the
            // change.
            CommonDefine.LoadLayOut(node.SelectSingleNode(XML_CommonDefine));

        }
        /// <summary>
        /// Disposes every table and then empties the list; later calls that index or search tables
        /// will find none.
        /// </summary>
        public void Dispose()
        {
            m_lstTableParam.ForEach(F => F.Dispose());
            m_lstTableParam.Clear();
        }
        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        public void RefreshView()
        {
            if (RefreshChartView != null)
                RefreshChartView();
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    //工程信息项
    public class ProjectInfo
    {
        public string Text { get; set; }
        /// <summary>
        /// The threshold read by GetCliqueValue and changed by SetCurrentProjectCliqueValue.
        /// </summary>
        public float CliqueValue { get; set; }
        /// <summary>
        /// Key compared with the project indexes; it need not equal the item's position in its
        /// list.
        /// </summary>
        public int Index { get; set; }
    }

    //数据参数
    public class StatData
    {
        public int m_bigProjectIdx;//创建时的大工程索引
        public int m_smallProjectIdx;//创建时的小工程索引
        /// <summary>
        /// Starts at 0 and is not changed here.
        /// </summary>
        public int m_DataIndex = 0;//数据的创建索引
        public List<float> m_lstData = new List<float>();//数据列表
    }
}
