/*
 * Holds the state behind an AC panel. That state is a list of candidate signals found through a
 * lookup interface, an observable list of group entries that the view binds to, three phase flags
 * and a selected group index. Init must run first: it creates the group collection, clears the
 * flags, sets the index to -1, stores the lookup, fills the signal list and then initialises the
 * main panel with this object. Groups are written to and read from XML in two ways: as a
 * standalone file through Export and Import, or as children of a caller's element through
 * SaveLayOut and LoadLayOut. In both cases loaded groups are linked to the current signal list.
 * CalStatInfo separately sums values and their squares over an inclusive index range.
 */
namespace ViewControl
{
    using Algorithm;
    using Common;
    using ObdeVio;
    using Display;
    using FenbeVel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Collections.ObjectModel;




    /// <summary>
    /// 统计结果类，包括累加和与平方和
    /// </summary>
    public class CalStatInfo
    {
        /// <summary>
        /// 累加和
        /// </summary>
        public float m_fltValueSum;
        /// <summary>
        /// 平方和累加
        /// </summary>
        public float m_fltValuePPowSum;

        /// <summary>
        /// 统计
        /// 统计区间[nStart ,nEnd].
        /// </summary>
        /// <param name="nStart">统计区间起点</param>
        /// <param name="nEnd">统计区间终点</param>
        /// <param name="data">统计的数据</param>
        public void CalStat(long nStart, long nEnd, float[] data)
        {
            // With no data the method returns at once, so the sums from the previous call are kept
            // unchanged.
            if (data == null || data.Length == 0)
            {
                return;
            }
            // An end index past the last element also leaves both fields unchanged; only nEnd is
            // checked against the array length here.
            if (nEnd >= data.Length)
            {
                return;
            }
            // The sums are reset only after both checks pass, so each accepted call starts from
            // zero instead of adding to the previous totals.
            m_fltValueSum = 0;
            m_fltValuePPowSum = 0;
            // The range includes both ends. For nStart=2, nEnd=4 over {1,2,3,4,5} it adds 3+4+5=12
            // to the sum and 9+16+25=50 to the squares. If nStart>nEnd the loop never runs and
            // both stay 0.
            for (long i = nStart; i <= nEnd; i++)
            {
                m_fltValueSum += data[i];
                m_fltValuePPowSum += data[i] * data[i];
            }
        }
    }



    /// <summary>
    /// The view gets this object back from a chat query and binds m_lstGroupInfo, so the view and
    /// the main panel share one group list.
    /// </summary>
    public class ACSpecialityGlobal
    {
        public ACSpecialityView m_ACSpecialityView;              //View
        public MainPanel m_MainPanel;                 //HMI主面板
        public IMainController m_MainController;      //主Chat,用于更新单选框和数据
        public bool m_IsAnalysis = false;             //是否是波形分析界面
        public List<Signal> m_lstSignal = null;     //用于组合框选择的信号
        /// <summary>
        /// This is an ObservableCollection so bound item lists follow adds and removes. Methods
        /// here clear and refill it in place rather than replacing it, so existing bindings keep
        /// pointing at the same instance.
        /// </summary>
        public ObservableCollection<WpfGroupInfo> m_lstGroupInfo = null;   //界面Group

        /// <summary>
        /// The panel is only created here; it is initialised later in Init, which passes this
        /// object to it.
        /// </summary>
        public ACSpecialityGlobal()
        {
            m_MainPanel = new MainPanel();
        }

        public bool m_bPhaseA;                        //交流A相复选框状态
        public bool m_bPhaseB;
        public bool m_bPhaseC;
        /// <summary>
        /// A value of -1 means no group is selected, and GetSelectGroupInfo then returns null.
        /// </summary>
        public int m_nGroupIndex;                     //当前选择的Group
        private ILookupSignal m_lookUpSignal = null;  //接口搜索器


        //初始化程序
        public void Init(ILookupSignal lookUpSignal)
        {
            // The group collection is created only here, so the other methods need Init to have
            // run before they are called.
            m_lstGroupInfo = new ObservableCollection<WpfGroupInfo>();
            m_bPhaseA = false;
            m_bPhaseB = false;
            m_bPhaseC = false;
            m_nGroupIndex = -1;

            m_lookUpSignal = lookUpSignal;
            // The signal list is filled before the panel is initialised with this object.
            ResetSignal();
            m_MainPanel.Init(this);
        }


        //搜索信号
        public void ResetSignal()
        {
            List<Signal> allSignal = new List<Signal>();
            // FindAllSignal assigns a fresh list through out, so the list created on the line
            // above is replaced.
            FindAllSignal(out allSignal);
            // The field gets a new list reference each time; the old list is not edited.
            m_lstSignal = allSignal;
        }

        //设置样式
        public void SetStyleParam(StyleParamter styleParamter)
        {
            System.Drawing.Color color = styleParamter.ClrChartPanel;
            // This converts the GDI+ colour to the WPF colour type channel by channel, keeping its
            // alpha.
            System.Windows.Media.Color winMcolor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            System.Windows.Media.SolidColorBrush solidColorBrush = new System.Windows.Media.SolidColorBrush(winMcolor);          

        }





        //重设信号组合框的信号
        public void ReloadWpfGroupInfo(List<Signal> lstAllSignal)
        {
            // LoadSignal takes a List by ref, so the groups are copied out. The result is then
            // written back into the same observable collection so the binding keeps its instance.
            List<WpfGroupInfo> wpfGroupInfoCollection = m_lstGroupInfo.ToList();
            WpfGroupInfo.LoadSignal(lstAllSignal, ref wpfGroupInfoCollection);
            m_lstGroupInfo.Clear();
            foreach (WpfGroupInfo wpfGroupInfo in wpfGroupInfoCollection)
            {
                m_lstGroupInfo.Add(wpfGroupInfo);
            }
            m_MainPanel.ReloadParam();


        }

        private void FindAllSignal(out List<Signal> lstAllSignal)
        {
            lstAllSignal = new List<Signal>();
            // Signals of five kinds are requested: modal and sample electric, modal and sample AC,
            // and analog DC. With no lookup set, the result is an empty list.
            List<int> lstSignalFlag = new List<int>();
           lstSignalFlag.Add((int)AlgSignalFlag.SFlag_ModalElectric);
           lstSignalFlag.Add((int)AlgSignalFlag.SFlag_ModalAC);
           lstSignalFlag.Add((int)AlgSignalFlag.SFlag_SampleElectric);
           lstSignalFlag.Add((int)AlgSignalFlag.SFlag_SampleAC);
           lstSignalFlag.Add((int) AlgSignalFlag.SFlag_AnalogDC);
            if (m_lookUpSignal != null)
            {
                m_lookUpSignal.FindSignal(lstSignalFlag, ref lstAllSignal, true, false);
            }
        }

        public void Export(string filename)
        {
            WpfGroupInfo.SaveLayOut(filename, m_lstGroupInfo.ToList<WpfGroupInfo>());
        }

        public void Import(string filename)
        {
            List<WpfGroupInfo> lstWpfGroupInfo=null;
            // While the file is loaded, the groups are linked against the current m_lstSignal.
            WpfGroupInfo.LoadLayOut(filename,m_lstSignal,out lstWpfGroupInfo);
            // An empty result leaves the current groups untouched and shows a warning instead of
            // the success message.
            if (lstWpfGroupInfo.Count > 0)
            {
                m_lstGroupInfo.Clear();
                foreach (WpfGroupInfo wpfGroupInfo in lstWpfGroupInfo)
                {
                    m_lstGroupInfo.Add(wpfGroupInfo);
                }
                DHMsgBox.Show((int)MsgText.Msg_ImportSettingOK, DHMsgBoxIcon.Info);
            }
            else
            {
                DHMsgBox.Show((int)MsgText.Msg_ImportWarning, DHMsgBoxIcon.Info);
            }
        }




        #region XML格式信息
        //<PhaseA></PhaseA>
        //<PhaseB></PhaseB>
        //<PhaseC></PhaseC>
        //<GroupIndex></GroupIndex> 选中的Index
        //<GroupInfo>
        //      ....
        // </GroupInfo>
        //<GroupInfo>
        //      ....
        // </GroupInfo>

        private const string XML_PhaseA = "PhaseA";
        private const string XML_PhaseB = "PhaseB";
        private const string XML_PhaseC = "PhaseC";
        private const string XML_GroupIndex = "GroupIndex";
        private const string XML_GroupInfo= "GroupInfo";

        /// <summary>
        /// This writes the three phase flags and the selected index as child values, then one
        /// GroupInfo child per group in collection order. LoadLayOut reads the same names back.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            element.AddChild(XML_PhaseA, m_bPhaseA);
            element.AddChild(XML_PhaseB, m_bPhaseB);
            element.AddChild(XML_PhaseC, m_bPhaseC);
            element.AddChild(XML_GroupIndex, m_nGroupIndex);

            foreach (WpfGroupInfo wpfGroupInfo in m_lstGroupInfo)
            {
                // The group element is created through the owner document so that it belongs to
                // the same XmlDocument as element before it is appended.
                XmlElement xmlWpfGroupElement = element.OwnerDocument.CreateElement(XML_GroupInfo);
                WpfGroupInfo.SaveLayOut(xmlWpfGroupElement, wpfGroupInfo, xmlWpfGroupElement.OwnerDocument);
                element.AppendChild(xmlWpfGroupElement);
            }
        }

        public void LoadLayOut(XmlNode node)
        {
            List<WpfGroupInfo> lstWpfGroupInfo = new List<WpfGroupInfo>();
            // SelectNodes with a bare name matches only direct GroupInfo children of node.
            XmlNodeList xmlWpfGroupElementList = node.SelectNodes(XML_GroupInfo);
            if (xmlWpfGroupElementList != null)
            {
                for (int i = 0; i < xmlWpfGroupElementList.Count; i++)
                {
                    WpfGroupInfo wpfGroupInfo = null;
                    // Each group starts as null and is built by LoadLayOut through the ref
                    // argument.
                    WpfGroupInfo.LoadLayOut(xmlWpfGroupElementList[i], ref wpfGroupInfo);
                    lstWpfGroupInfo.Add(wpfGroupInfo);
                }
            }
            // With no signals available, the parsed groups are dropped and the current collection
            // is kept. The phase flags and index below are still read either way.
            if (m_lstSignal.Count > 0)
            {
                WpfGroupInfo.LoadSignal(m_lstSignal, ref lstWpfGroupInfo);
                m_lstGroupInfo.Clear();
                for (int i=0;i<lstWpfGroupInfo.Count;i++)
                {
                    m_lstGroupInfo.Add(lstWpfGroupInfo[i]);
                }
            }
            node.GetValue(XML_PhaseA, ref m_bPhaseA);
            node.GetValue(XML_PhaseB, ref m_bPhaseB);
            node.GetValue(XML_PhaseC, ref m_bPhaseC);
            node.GetValue(XML_GroupIndex, ref m_nGroupIndex);
        }
        #endregion

 
        //清空信号数组对象,用于切换文件的时候调用,主要是变量赋值
        public void Dispose()
        {
            // The lists are emptied, not replaced, so the view bound to m_lstGroupInfo keeps the
            // same collection.
            m_lstSignal.Clear();
            m_lstGroupInfo.Clear();
            m_MainPanel.Dispose();
        }
        /// <summary>
        /// 添加组合组
        /// </summary>
        public void AddGroupInfo()
        {
            WpfGroupInfo wpfGroupInfo = new WpfGroupInfo();
            // The new index is one above the current maximum. With an empty list GetMaxIndex
            // returns -1, so the first group gets 0.
            wpfGroupInfo.Index=GetMaxIndex()+1;
            m_lstGroupInfo.Add(wpfGroupInfo);
        }
        public void DelGroupInfo(int index)
        {
            // Only the first group with a matching Index is removed.
            for (int i = 0; i < m_lstGroupInfo.Count; i++)
            {
                if (m_lstGroupInfo[i].Index == index)
                {
                    m_lstGroupInfo.Remove(m_lstGroupInfo[i]);
                    break;
                }
            }
            // The remaining groups are renumbered 0..Count-1 in collection order. For example,
            // indexes 0,1,2 with 1 deleted become 0,1, which keeps AddGroupInfo's max+1 numbering
            // contiguous.
            for (int i = 0; i < m_lstGroupInfo.Count; i++)
            {
                m_lstGroupInfo[i].Index = i;
            }
        }

        /// <summary>
        /// This returns -1 for an empty collection.
        /// </summary>
        private int GetMaxIndex()
        {
            int nMaxIndex = -1;
            for (int i = 0; i < m_lstGroupInfo.Count;i++)
            {
                if (m_lstGroupInfo[i].Index > nMaxIndex)
                {
                    nMaxIndex=m_lstGroupInfo[i].Index;
                }
            }
            return nMaxIndex;
        }

        /// <summary>
        /// 获取选择的组单元
        /// </summary>
        /// <returns></returns>
        public WpfGroupInfo GetSelectGroupInfo()
        {
            // The method returns the first group whose Index equals m_nGroupIndex. It returns null
            // when the index is -1 or when no group matches.
            if (m_nGroupIndex != -1)
            {
                WpfGroupInfo infor = null;
                foreach (WpfGroupInfo wpfGroupInfo in m_lstGroupInfo)
                {
                    if (wpfGroupInfo.Index == m_nGroupIndex)
                    {
                        infor = wpfGroupInfo;
                        break;
                    }
                }
                return infor;
            }
            return null;
        }


    }
}
