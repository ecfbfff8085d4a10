/*
 * Holds the settings of one top-level work-flow step and converts them to and from a table of
 * string rows. The step owns act judgement, CAN, IO, RS485, alarm and auto fault stop settings
 * objects plus a collection of sub-steps, and CanModify locks all of them together.
 * IsUseCircleStep selects the layout: when looping, CAN and IO settings live in the sub-steps;
 * otherwise they live in the step's own objects. SaveParam writes rows padded to column offsets
 * from a shared GetHearInfo, and LoadParam routes rows back by their second column.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace ViewControl
{
    public class WPFWorkFlowParam : INotifyPropertyChanged
    {
        #region 属性

        /// <summary>
        /// Starts at 10000 while StepIDName starts empty. Only a change of value rewrites
        /// StepIDName as decimal text, e.g. 12 gives "12", and the notice goes out under
        /// StepIDName.
        /// </summary>
        private int m_StepID = 10000;
        /// <summary>
        /// 当前步骤ID
        /// </summary>
        public int StepID
        {
            get { return m_StepID; }
            set
            {
                if (m_StepID != value)
                {
                    m_StepID = value;
                    m_StepIDName = StepID.ToString();
                    OnPropertyChanged("StepIDName");
                }
            }
        }

        /// <summary>
        /// This text, not StepID, is what SaveParam writes. Assigning it directly neither changes
        /// StepID nor raises a notice.
        /// </summary>
        private string m_StepIDName = "";
        /// <summary>
        /// 当前步骤ID
        /// </summary>
        public string StepIDName
        {
            get { return m_StepIDName; }
            set
            {
                if (m_StepIDName != value)
                {
                    m_StepIDName = value;
                }
            }
        }

        private float m_StepTime = 10.0f;
        /// <summary>
        /// 当前步骤持续时间默认10min
        /// </summary>
        public float StepTime
        {
            get { return m_StepTime; }
            set
            {
                if (m_StepTime != value)
                {
                    m_StepTime = value;
                    OnPropertyChanged("StepTime");
                }
            }
        }

        private string m_StepTimeUnit = "min";
        /// <summary>
        /// 步骤时间单位
        /// </summary>
        public string StepTimeUnit
        {
            get { return m_StepTimeUnit; }
            set
            {
                if (m_StepTimeUnit != value)
                {
                    m_StepTimeUnit = value;
                    OnPropertyChanged("StepTimeUnit");
                }
            }
        }

        private string m_IsUseCircleStep = "No";
        /// <summary>
        /// 判断是否含有循环
        /// 是：不能设置参数
        /// 否：可以设置参数
        /// </summary>
        public string IsUseCircleStep
        {
            get { return m_IsUseCircleStep; }
            set
            {
                if (m_IsUseCircleStep != value)
                {
                    m_IsUseCircleStep = value;
                    // Only the exact strings "Yes" and "No" switch the two flags. "Yes" marks the
                    // step as looping and blocks setup, and "No" does the reverse. Any other text
                    // is stored but leaves both flags as they were. All three notices are raised
                    // after any change, because the flag setters raise none.
                    if (m_IsUseCircleStep == "Yes")
                    {
                        m_UseCircleStepStatus = true;
                        m_CanSetUp = false;
                    }
                    else if (m_IsUseCircleStep == "No")
                    {
                        m_UseCircleStepStatus = false;
                        m_CanSetUp = true;
                    }
                    OnPropertyChanged("UseCircleStepStatus");
                    OnPropertyChanged("IsUseCircleStep");
                    OnPropertyChanged("CanSetUp");
                }

            }
        }
        /// <summary>
        /// Chooses the row layout in both SaveParam and LoadParam. It is derived from
        /// IsUseCircleStep, so LoadParam reads the header row before it routes any other row.
        /// </summary>
        private bool m_UseCircleStepStatus = false;
        public bool UseCircleStepStatus
        {
            get { return m_UseCircleStepStatus; }
            set
            {
                if (m_UseCircleStepStatus != value)
                {
                    m_UseCircleStepStatus = value;
                }
            }
        }

        private bool m_CanSetUp = true;
        public bool CanSetUp
        {
            get { return m_CanSetUp; }
            set
            {
                if (m_CanSetUp != value)
                {
                    m_CanSetUp = value;
                }
            }
        }
        /// <summary>
        /// Each settings object is created once with the step. The Get methods below return these
        /// same instances, so edits made through them are what SaveParam writes.
        /// </summary>
        private WPFActJudgementParam m_WPFActJudgement = new WPFActJudgementParam();

        private WPFCANWorkSetParam m_WPFCANWorkSetParam = new WPFCANWorkSetParam();
        private WPFIOWorkSetParam m_WPFIOWorkSetParam = new WPFIOWorkSetParam();
        private WPFRS485WorkSetParam m_WPFRS485WorkSetParam = new WPFRS485WorkSetParam();
        private WPFAlarmSetParam m_WPFAlarmSetParam = new WPFAlarmSetParam();
        private WPFAutoFaultStopParam m_WPFAutoFaultStopParam = new WPFAutoFaultStopParam();

        public WPFCANWorkSetParam GetWPFCANWorkSetParam()
        {
            return m_WPFCANWorkSetParam;
        }

        public WPFIOWorkSetParam GetWPFIOWorkSetParam()
        {
            return m_WPFIOWorkSetParam;
        }

        public WPFActJudgementParam GetWPFActJudgementParam()
        {
            return m_WPFActJudgement;
        }

        public WPFRS485WorkSetParam GetWPFRS485WorkSetParam()
        {
            return m_WPFRS485WorkSetParam;
        }

        public WPFAlarmSetParam GetWPFAlarmSetParam()
        {
            return m_WPFAlarmSetParam;
        }

        public WPFAutoFaultStopParam GetWPFAutoFaultStopParam()
        {
            return m_WPFAutoFaultStopParam;
        }

        /// <summary>
        /// Sub-steps used in looping mode. LoadChildParam appends to this collection and SaveParam
        /// walks it in order.
        /// </summary>
        private ObservableCollection<WPFWorkFlowChildParam> m_ObsChildWPFWorkFlowParam = null;
        public ObservableCollection<WPFWorkFlowChildParam> GetObsChildWPFWorkFlowParam()
        {
            return m_ObsChildWPFWorkFlowParam;
        }

        #region 公共属性
        private bool m_CanModify = true;
        public bool CanModify
        {
            get { return m_CanModify; }
            set
            {
                // Runs on every assignment, even with the same value. It pushes the flag into all
                // six settings objects and every sub-step currently in the collection, then
                // notifies.
                m_CanModify = value;
                SetParamModify(m_CanModify);
                OnPropertyChanged("CanModify");
            }
        }
        #endregion

        public void SetRunStatus(bool status)
        {
        }

        private void SetParamModify(bool canmodify)
        {
            m_WPFActJudgement.CanModify = canmodify;
            m_WPFCANWorkSetParam.CanModify = canmodify;
            m_WPFIOWorkSetParam.CanModify = canmodify;
            m_WPFRS485WorkSetParam.CanModify = canmodify;
            m_WPFAlarmSetParam.CanModify = canmodify;
            m_WPFAutoFaultStopParam.CanModify = canmodify;
            foreach (WPFWorkFlowChildParam childparam in ObsChildWPFWorkFlowParam)
            {
                childparam.CanModify = canmodify;
            }
        }
        #endregion

        #region 属性

        public ObservableCollection<WPFWorkFlowChildParam> ObsChildWPFWorkFlowParam
        {
            set
            {
                if (m_ObsChildWPFWorkFlowParam != value)
                {
                    m_ObsChildWPFWorkFlowParam = value;
                    OnPropertyChanged("ObsChildWPFWorkFlowParam");
                }
            }
            get { return m_ObsChildWPFWorkFlowParam; }
        }

        WPFWorkFlowChildParam m_SelectChildItem = null;
        public WPFWorkFlowChildParam SelectChildItem
        {
            set
            {
                if (m_SelectChildItem != value)
                {
                    m_SelectChildItem = value;
                    OnPropertyChanged("SelectChildItem");
                }
            }
            get { return m_SelectChildItem; }
        }
        #endregion

        public WPFWorkFlowParam()
        {
            m_ObsChildWPFWorkFlowParam = new ObservableCollection<WPFWorkFlowChildParam>();
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region 保存 and 载入
        #region 保存
        /// <summary>
        /// Supplies the column offset where each row type's data begins. SaveParam pads rows to
        /// these offsets and the Load methods strip the same number of leading cells, so both sides
        /// depend on the same values.
        /// </summary>
        GetHearInfo head = new GetHearInfo();
        /// <summary>
        /// Writes rows in a fixed order: the StartStep header, RS485 rows, then either sub-step
        /// rows (looping) or the step's own CAN and IO rows, then alarm rows, auto fault stop rows,
        /// and finally EndStep. Column 0 is empty except in sub-step rows, which carry their ID
        /// there. Column 1 names the row type that LoadParam routes on.
        /// </summary>
        public List<List<string>> SaveParam()
        {
            List<List<string>> lstlststr = new List<List<string>>();
            // Header layout: "StartStep", an empty cell, ID text, duration, unit and loop flag,
            // followed by the act judgement fields from column 6 on, which is what LoadParam and
            // LoadAct read back.
            List<string> lststrstep = new List<string>() { "StartStep", "" };
            lststrstep.Add(StepIDName);
            lststrstep.Add(StepTime.ToString());
            lststrstep.Add(StepTimeUnit);
            lststrstep.Add(IsUseCircleStep);
            lststrstep.AddRange(GetWPFActJudgementParam().SaveParam());
            lstlststr.Add(lststrstep);
            //RS485设置参数
            foreach (WPFRS485BaseParam param in GetWPFRS485WorkSetParam().m_ListWPFRS485Param)
            {
                // An empty cell and the type text come first, then empty padding, so the parameter
                // values begin exactly at column GetRS485Index().
                List<string> lstrs485 = new List<string>() { "" };
                lstrs485.Add("RS485");
                // The loop adds the offset minus 2 cells after the first two, so an offset of 6
                // gives six leading cells and the values start at column 6.
                for (int i = 2; i < head.GetRS485Index(); i++)
                {
                    lstrs485.Add("");
                }
                lstrs485.AddRange(param.SaveParam());
                lstlststr.Add(lstrs485);
            }
            //是否使用循环
            if (UseCircleStepStatus)
            {
                #region 循环
                foreach (WPFWorkFlowChildParam childparam in ObsChildWPFWorkFlowParam)
                {
                    #region 存在子步骤
                    // A sub-step with any CAN message or IO parameter is written only as ChildCAN
                    // and ChildIO rows. A sub-step with neither gets one plain Child row, so that
                    // LoadChildParam still finds its ID.
                    if (childparam.GetWPFCANWorkSetParam().m_ListWPFMessage.Count > 0 || childparam.GetWPFIOWorkSetParam().m_ListWPFIOParam.Count > 0)
                    {
                        foreach (WPFMessage message in childparam.GetWPFCANWorkSetParam().m_ListWPFMessage)
                        {
                            foreach (List<string> param in message.SaveParam())
                            {
                                List<string> lstcan = new List<string>() { childparam.ChildStepIDName };
                                lstcan.Add("ChildCAN");
                                for (int i = 2; i < head.GetCANIndex(); i++)
                                {
                                    lstcan.Add("");
                                }
                                // Columns 2 to 4 of every sub-step row repeat its ID, duration and
                                // unit, so LoadChildParam can group rows by column 2. These
                                // assignments need the offset to be at least 5, so that the cells
                                // exist after padding.
                                lstcan[2] = childparam.ChildStepIDName;
                                lstcan[3] = childparam.StepTime.ToString();
                                lstcan[4] = childparam.StepTimeUnit;
                                lstcan.AddRange(param);
                                lstlststr.Add(lstcan);
                            }
                        }
                        foreach (WPFIOSignalParam param in childparam.GetWPFIOWorkSetParam().m_ListWPFIOParam)
                        {
                            foreach (List<string> lstpnt in param.SaveParam())
                            {
                                List<string> lstio = new List<string>() { childparam.ChildStepIDName };
                                lstio.Add("ChildIO");
                                for (int i = 2; i < head.GetIOIndex(); i++)
                                {
                                    lstio.Add("");
                                }
                                lstio[2] = childparam.ChildStepIDName;
                                lstio[3] = childparam.StepTime.ToString();
                                lstio[4] = childparam.StepTimeUnit;
                                lstio.AddRange(lstpnt);
                                lstlststr.Add(lstio);
                            }
                        }
                    }
                    #endregion
                    #region 不存在子步骤
                    else
                    {
                        // Padded to the act offset and given the same ID, duration and unit in
                        // columns 2 to 4, with no parameter values after them.
                        List<string> lstact = new List<string>() { childparam.ChildStepIDName };
                        lstact.Add("Child");
                        for (int i = 2; i < head.GetActIndex(); i++)
                        {
                            lstact.Add("");
                        }
                        lstact[2] = childparam.ChildStepIDName;
                        lstact[3] = childparam.StepTime.ToString();
                        lstact[4] = childparam.StepTimeUnit;
                        lstlststr.Add(lstact);
                    }
                    #endregion
                }
                #endregion
            }
            else
            {
                #region 不循环
                // Without looping, only the step's own CAN and IO settings are written. Each
                // message or IO parameter may yield several rows, and each becomes its own CAN or
                // IO row.
                foreach (WPFMessage message in GetWPFCANWorkSetParam().m_ListWPFMessage)
                {
                    foreach (List<string> param in message.SaveParam())
                    {
                        List<string> lstcan = new List<string>() { "" };
                        lstcan.Add("CAN");
                        for (int i = 2; i < head.GetCANIndex(); i++)
                        {
                            lstcan.Add("");
                        }
                        lstcan.AddRange(param);
                        lstlststr.Add(lstcan);
                    }
                }
                foreach (WPFIOSignalParam param in GetWPFIOWorkSetParam().m_ListWPFIOParam)
                {
                    foreach (List<string> lstpnt in param.SaveParam())
                    {
                        List<string> lstio = new List<string>() { "" };
                        lstio.Add("IO");
                        for (int i = 2; i < head.GetIOIndex(); i++)
                        {
                            lstio.Add("");
                        }
                        lstio.AddRange(lstpnt);
                        lstlststr.Add(lstio);
                    }
                }
                #endregion
            }
            //报警参数
            foreach (WPFAlarmParam param in GetWPFAlarmSetParam().m_ObsWPFAlarmParam)
            {
                List<string> lstalarm = new List<string>() { "" };
                lstalarm.Add("Alarm");
                for (int i = 2; i < head.GetAlarmIndex(); i++)
                {
                    lstalarm.Add("");
                }
                lstalarm.AddRange(param.SaveParam());
                lstlststr.Add(lstalarm);
            }
            //自动停止参数
            for (int j = 0; j < GetWPFAutoFaultStopParam().SaveParam().Count; j++)
            {
                List<string> lststr = new List<string>() { "" };
                // Stop rows are classified by position: first one row per channel across the stop
                // CAN messages, then one per stop IO parameter, then the rest as RS485. For
                // example, 4 channels and 2 IO parameters make rows 0–3 StopCAN, 4–5 StopIO and 6
                // onward StopRS485.
                int cannum = GetCANChannelCount(GetWPFAutoFaultStopParam().m_WPFCANWorkSetParam.m_ListWPFMessage);
                if (j < cannum)
                {
                    lststr.Add("StopCAN");
                    for (int i = 2; i < head.GetStopIndex(); i++)
                    {
                        lststr.Add("");
                    }
                    lststr.AddRange(GetWPFAutoFaultStopParam().SaveParam()[j]);
                    lstlststr.Add(lststr);
                }
                else if (j >= cannum && j < GetWPFAutoFaultStopParam().m_WPFIOWorkSetParam.m_ListWPFIOParam.Count + cannum)
                {
                    // IO stop rows are padded past the stop offset by the number of entries in
                    // head.m_ListCAN.
                    lststr.Add("StopIO");
                    for (int i = 2; i < head.GetStopIndex() + head.m_ListCAN.Count; i++)
                    {
                        lststr.Add("");
                    }
                    lststr.AddRange(GetWPFAutoFaultStopParam().SaveParam()[j]);
                    lstlststr.Add(lststr);
                }
                else
                {
                    lststr.Add("StopRS485");
                    // RS485 stop rows are padded past both the head.m_ListCAN and
                    // head.m_ListAutoIO column groups.
                    for (int i = 2; i < head.GetStopIndex() + head.m_ListCAN.Count + head.m_ListAutoIO.Count; i++)
                    {
                        lststr.Add("");
                    }
                    lststr.AddRange(GetWPFAutoFaultStopParam().SaveParam()[j]);
                    lstlststr.Add(lststr);
                }
            }
            #region 尾行
            {
                // The closing row holds only "EndStep". LoadParam's loop stops one row before the
                // end, so this row is never parsed as data.
                List<string> lst = new List<string>() { "EndStep" };
                lstlststr.Add(lst);
                return lstlststr;
            }
            #endregion
        }

        /// <summary>
        /// Sums the LstChannel counts over all messages, e.g. messages with 3 and 1 channels give
        /// 4; an empty list gives 0.
        /// </summary>
        private int GetCANChannelCount(ObservableCollection<WPFMessage> lstmessage)
        {
            int count = 0;
            foreach (WPFMessage message in lstmessage)
            {
                count += message.LstChannel.Count;
            }
            return count;
        }
        #endregion
        #region 载入
        /// <summary>
        /// Reads a table in the SaveParam layout. Row 0 must be the header. The remaining rows are
        /// sorted by column 1 into groups, and each group is handed to its settings object. Rows
        /// are trimmed in place, so the caller's lists change. The sub-step collection is appended
        /// to, not cleared.
        /// </summary>
        public void LoadParam(List<List<string>> m_ListStr)
        {
            int intstepid = 0;
            float fltsteptime = 0;
            List<List<string>> lstrschildparam = new List<List<string>>();
            List<List<string>> lstrs485param = new List<List<string>>();
            List<List<string>> lstcanparam = new List<List<string>>();
            List<List<string>> lstioparam = new List<List<string>>();
            List<List<string>> lstrsalarm = new List<List<string>>();
            List<List<string>> lstrsstop = new List<List<string>>();
            // Stops before the last row, which is taken to be the EndStep row. An empty table runs
            // no iteration.
            for (int i = 0; i < m_ListStr.Count - 1; i++)
            {
                if (i == 0)
                {
                    // Header cells are 2 step ID, 3 duration, 4 unit and 5 loop flag. A number
                    // that fails to parse gives 0.
                    int.TryParse(m_ListStr[i][2], out intstepid);
                    StepID = intstepid;
                    float.TryParse(m_ListStr[i][3], out fltsteptime);
                    // The unit is set before the duration because the parsed duration goes, with
                    // the unit and the "ZQYParentTimeLimit" key, through
                    // BaseParamOperate.CompareTimeValueMin, and its result is what gets stored.
                    StepTimeUnit = m_ListStr[i][4];
                    StepTime = BaseParamOperate.CompareTimeValueMin("ZQYParentTimeLimit", StepTimeUnit, fltsteptime);
                    // Set on row 0 so that UseCircleStepStatus is already decided when the later
                    // rows are sorted.
                    IsUseCircleStep = m_ListStr[i][5];
                    LoadAct(m_ListStr[i]);
                }
                else
                {
                    //子步骤
                    if (UseCircleStepStatus)
                    {
                        // In looping mode, only rows with a non-empty column 0 and a type
                        // containing "Child" (Child, ChildCAN, ChildIO) are kept as sub-step rows,
                        // and plain CAN and IO rows are ignored. In the other mode, Child rows are
                        // ignored instead.
                        if (!string.IsNullOrEmpty(m_ListStr[i][0]) && m_ListStr[i][1].Contains("Child"))
                        {
                            lstrschildparam.Add(m_ListStr[i]);
                        }
                    }
                    else
                    {
                        if (m_ListStr[i][1] == "CAN")
                        {
                            lstcanparam.Add(m_ListStr[i]);
                        }
                        if (m_ListStr[i][1] == "IO")
                        {
                            lstioparam.Add(m_ListStr[i]);
                        }
                    }
                    if (m_ListStr[i][1] == "RS485")
                    {
                        lstrs485param.Add(m_ListStr[i]);
                    }
                    if (m_ListStr[i][1] == "Alarm")
                    {
                        lstrsalarm.Add(m_ListStr[i]);
                    }
                    // The containment test catches StopCAN, StopIO and StopRS485 alike and keeps
                    // them in table order.
                    if (m_ListStr[i][1].Contains("Stop"))
                    {
                        lstrsstop.Add(m_ListStr[i]);
                    }
                }
            }
            //判断参数设置
            LoadRS485Param(lstrs485param);
            LoadCANParam(lstcanparam);
            LoadIOParam(lstioparam);
            LoadAlarmParam(lstrsalarm);
            LoadStopParam(lstrsstop);
            // Sub-steps are built only when looping mode collected Child rows.
            if (lstrschildparam.Count > 0)
            {
                LoadChildParam(lstrschildparam);
            }
        }

        /// <summary>
        /// Passes every header cell from column 6 on, which are the act judgement fields SaveParam
        /// appended.
        /// </summary>
        private void LoadAct(List<string> m_ListStr)
        {
            List<string> lststrforact = new List<string>();
            for (int i = 6; i < m_ListStr.Count; i++)
            {
                lststrforact.Add(m_ListStr[i]);
            }
            m_WPFActJudgement.LoadParam(lststrforact);
        }

        /// <summary>
        /// Removes GetRS485Index() leading cells from each row in place, leaving only the values
        /// SaveParam wrote after its padding.
        /// </summary>
        private void LoadRS485Param(List<List<string>> lstrs485str)
        {
            List<List<string>> m_ListStrParam = new List<List<string>>();
            foreach (List<string> str in lstrs485str)
            {
                str.RemoveRange(0, head.GetRS485Index());
                m_ListStrParam.Add(str);
            }
            m_WPFRS485WorkSetParam.LoadParam(m_ListStrParam);
        }

        /// <summary>
        /// Same in-place trimming with the CAN offset, for the step's own CAN rows.
        /// </summary>
        private void LoadCANParam(List<List<string>> lstrscan)
        {
            List<List<string>> m_ListStrParam = new List<List<string>>();
            foreach (List<string> str in lstrscan)
            {
                str.RemoveRange(0, head.GetCANIndex());
                m_ListStrParam.Add(str);
            }
            m_WPFCANWorkSetParam.LoadParam(m_ListStrParam);
        }

        private void LoadIOParam(List<List<string>> lstiostr)
        {
            List<List<string>> m_ListStrParam = new List<List<string>>();
            foreach (List<string> str in lstiostr)
            {
                str.RemoveRange(0, head.GetIOIndex());
                m_ListStrParam.Add(str);
            }
            m_WPFIOWorkSetParam.LoadParam(m_ListStrParam);
        }

        private void LoadAlarmParam(List<List<string>> lstrsalarm)
        {
            List<List<string>> m_ListStrParam = new List<List<string>>();
            foreach (List<string> str in lstrsalarm)
            {
                str.RemoveRange(0, head.GetAlarmIndex());
                m_ListStrParam.Add(str);
            }
            m_WPFAlarmSetParam.LoadParam(m_ListStrParam);
        }

        /// <summary>
        /// Trims each stop row by GetStopIndex() cells, then the auto fault stop object loads the
        /// rows in table order.
        /// </summary>
        private void LoadStopParam(List<List<string>> lstrsstop)
        {
            List<List<string>> m_ListStrParam = new List<List<string>>();
            foreach (List<string> str in lstrsstop)
            {
                str.RemoveRange(0, head.GetStopIndex());
                m_ListStrParam.Add(str);
            }
            m_WPFAutoFaultStopParam.LoadParam(m_ListStrParam);
        }

        /// <summary>
        /// Builds one sub-step per distinct ID in column 2, in order of first appearance. For
        /// example, rows with IDs "1_1", "1_2", "1_1" give two sub-steps, "1_1" then "1_2".
        /// </summary>
        private void LoadChildParam(List<List<string>> lstrschild)
        {
            List<string> lststrid = new List<string>();
            foreach (List<string> lst in lstrschild)
            {
                if (!lststrid.Contains(lst[2]))
                {
                    lststrid.Add(lst[2]);
                }
            }
            foreach (string str in lststrid)
            {
                float flttime = 0;
                List<string> lstrslist = null;
                List<List<string>> lstrscan = new List<List<string>>();
                List<List<string>> lstrsio = new List<List<string>>();
                foreach (List<string> lst in lstrschild)
                {
                    if (str == lst[2])
                    {
                        // Keeps the last row with this ID, whose columns 3 and 4 supply the
                        // duration and unit. A plain Child row joins neither the CAN nor the IO
                        // group.
                        lstrslist = lst;
                        if (lst[1] == "ChildCAN")
                        {
                            lstrscan.Add(lst);
                        }
                        if (lst[1] == "ChildIO")
                        {
                            lstrsio.Add(lst);
                        }
                    }
                }
                if (lstrslist != null)
                {
                    WPFWorkFlowChildParam chlidparam = new WPFWorkFlowChildParam();
                    // The ID text is assigned first, and SetID then parses it into ParentStepID
                    // and ChildStepID.
                    chlidparam.ChildStepIDName = lstrslist[2];
                    chlidparam.SetID();
                    float.TryParse(lstrslist[3], out flttime);
                    chlidparam.StepTimeUnit = lstrslist[4];
                    // As for the header, the unit is set first, and the duration passes through
                    // CompareTimeValueMin, here with the "ZQYChildTimeLimit" key.
                    chlidparam.StepTime = BaseParamOperate.CompareTimeValueMin("ZQYChildTimeLimit", chlidparam.StepTimeUnit, flttime);

                    // Strips the leading offset cells so that only CAN or IO values remain for the
                    // sub-step's settings objects to load.
                    foreach (List<string> lst in lstrscan)
                    {
                        lst.RemoveRange(0, head.GetCANIndex());
                    }
                    foreach (List<string> lst in lstrsio)
                    {
                        lst.RemoveRange(0, head.GetIOIndex());
                    }
                    chlidparam.GetWPFCANWorkSetParam().LoadParam(lstrscan);
                    chlidparam.GetWPFIOWorkSetParam().LoadParam(lstrsio);
                    m_ObsChildWPFWorkFlowParam.Add(chlidparam);
                }
            }
        }

        #endregion
        #endregion
    }
}
