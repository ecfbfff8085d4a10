/*
 * Keeps a channel group's set of selected machine IDs in step with a list of checkable WpfMachine
 * items and a comma-separated text form. The selected IDs live in one List<int>. Each change path
 * updates that list, then rewrites the text and the select-all flag: the constructor's initial
 * array, the MachineId text setter, a single machine's IsChecked event and the select-all call.
 * When the group sets a machine's IsChecked itself, it detaches its handler around the assignment,
 * so those writes do not loop back into the list. GetMapTeam exports the current selection as a
 * Channel.MapTeam.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;


namespace ParamCommonControl.MachineGroup
{
    /// <summary>
    /// Wpf分组类
    /// </summary>
    class WpfGroup : INotifyPropertyChanged
    {
        public WpfGroup(int teamId,string groupName,int[] machineIdArray,int count,List<int> lstMachineId)
        {
            TeamId = teamId;
            this._GroupName = groupName;           
            // The list must exist before AddMachineIdInternal fills it, and it must be filled
            // before AddMachines, which reads it to give each machine its initial checked state;
            // SetIsAllCheck runs last because it needs both.
            m_MachineId = new List<int>();
            Machines = new ObservableCollection<WpfMachine>();
            AddMachineIdInternal(machineIdArray,count);
            AddMachines(lstMachineId);
            SetIsAllCheck();
        }

        /// <summary>
        /// 通道组ID
        /// </summary>
        public int TeamId { get; set; }
        private string _GroupName;
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName
        {
            get { return this._GroupName; }
            set 
            { 
                this._GroupName=value;
                OnPropertyChanged("GroupName");
            }
        }
        private bool _IsAllCheck = false;
        /// <summary>
        /// 全选按钮的状态
        /// </summary>
        private bool IsAllCheck
        {
            get { return _IsAllCheck; }
            set 
            {
                _IsAllCheck = value;
                OnPropertyChanged("IsAllCheck");
            }
        }
        /// <summary>
        /// 设置全选按钮的状态
        /// </summary>
        private void SetIsAllCheck()
        {
            // Starts true, so a group with no machines reports all checked; it turns false at the
            // first machine whose ID is not selected, while selected IDs with no matching machine
            // do not affect the result.
            bool isAllCheck = true;
            foreach (WpfMachine machine in Machines)
            {
                if (!m_MachineId.Contains(machine.MachineId))
                {
                    isAllCheck = false;
                    break;
                }
            }
            IsAllCheck = isAllCheck;
        }

        /// <summary>
        /// 获取全选按钮的状态
        /// </summary>
        public bool GetIsAllCheck()
        {
            // IsAllCheck is private, so this method is how outside code reads the select-all
            // state.
            return IsAllCheck;
        }
        /// <summary>
        /// 获取机器ID列表
        /// </summary>
        public List<int> GetSelectMachineId()
        {
            // Returns the live internal list, not a copy; changes made through it skip the text
            // and select-all updates that the other paths perform.
            return m_MachineId;
        }
        /// <summary>
        /// 通道号，如:1,2,3,4
        /// </summary>
        private List<int> m_MachineId;
        private string _MachineId;
        /// <summary>
        /// 通道号，如:1,2,3,4
        /// </summary>
        public string MachineId
        {
            get { return _MachineId; }
            set 
            {
                // Null is treated as empty, which clears the whole selection.
                if (value == null)
                {
                    value = "";
                }
                try
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        this.m_MachineId.Clear();
                    }
                    else
                    {
                        // Full-width commas are accepted as separators by turning them into ASCII
                        // commas first.
                        value = value.Replace('，', ',');
                        string[] strMachineIds = value.Split(new char[] { ',' });
                        if (strMachineIds != null && strMachineIds.Length > 0)
                        {
                            int[] temp = new int[strMachineIds.Length];
                            // All pieces are parsed into a scratch array before the list is
                            // touched, so one bad piece leaves the current selection unchanged;
                            // examples are the empty piece in "1,,2" or one left by a trailing
                            // comma.
                            bool isError = false;
                            for (int i = 0; i < temp.Length; i++)
                            {
                                if (!int.TryParse(strMachineIds[i], out temp[i]))
                                {
                                    isError = true;
                                    break;
                                }
                            }
                            if (!isError)
                            {
                                // Unlike the other add paths, this one keeps the order and any
                                // duplicates exactly as typed, so "3,1,3" is stored as 3, 1, 3.
                                m_MachineId.Clear();
                                for (int i = 0; i < temp.Length; i++)
                                {
                                    this.m_MachineId.Add(temp[i]);
                                }
                            }
                        }
                    }
                }
                catch
                {

                }
                finally
                {
                    // Runs whether parsing succeeded or not; SetMachineId rewrites the text from
                    // the list, so rejected input is replaced by the previous selection's text,
                    // e.g. typing "1,a" over "2,5" leaves "2,5".
                    SetIsAllCheck();
                    SetMachineId();
                    foreach (WpfMachine machine in Machines)
                    {
                        // The handler is detached while IsChecked is assigned so the machine's
                        // notification does not call AddMachineId or RemoveMachineId, which would
                        // re-sort the list and rewrite the text again.
                        RemovePropertyChangeEvent(machine);
                        machine.IsChecked = m_MachineId.Contains(machine.MachineId);
                        AddPropertyChangeEvent(machine);
                    }
                }
            }
        }
        /// <summary>
        /// 设置MachineId变量
        /// </summary>
        private void SetMachineId()
        {
            // Joins the IDs with commas and no spaces, e.g. 1, 2, 4 becomes "1,2,4"; an empty list
            // gives an empty string.
            string machineId = "";
            for (int index = 0; index < m_MachineId.Count; index++)
            {
                int id = m_MachineId[index];
                machineId += id.ToString();
                if (index != m_MachineId.Count - 1)
                {
                    machineId += ",";
                }
            }
            _MachineId = machineId;
            OnPropertyChanged("MachineId");
        }
        /// <summary>
        /// 添加机器ID
        /// </summary>
        private void AddMachineIdInternal(int[] machineIdArray,int count)
        {
            m_MachineId.Clear();
            // Returns with an empty selection when count is zero or the array is null, empty or
            // shorter than count; otherwise only the first count entries are used.
            if (count == 0||machineIdArray == null || machineIdArray.Length == 0 || machineIdArray.Length < count)
            {
                return;
            }
            for (int index = 0; index < count; index++)
            {
                int machineId = machineIdArray[index];
                // Duplicates are dropped and the result sorted, so the array 3, 1, 3 with count 3
                // becomes 1, 3 and the text "1,3".
                if (!m_MachineId.Contains(machineId))
                {
                    m_MachineId.Add(machineId);
                }
            }
            m_MachineId.Sort(Sort);
            SetMachineId();
        }
        /// <summary>
        /// 添加机器ID
        /// </summary>
        private void AddMachineId(int id)
        {
            AddMachineId(new List<int> { id });
        }
        /// <summary>
        /// 添加机器ID
        /// </summary>
        private void AddMachineId(List<int> lstMachineId)
        {
            // IDs already selected are skipped, then the whole list is re-sorted ascending and the
            // text is refreshed and announced.
            foreach (int machineId in lstMachineId)
            {
                if (!m_MachineId.Contains(machineId))
                {
                    m_MachineId.Add(machineId);
                }
            }
            m_MachineId.Sort(Sort);
            SetMachineId();
        }
        /// <summary>
        /// 移除机器ID
        /// </summary>
        private void RemoveMachineId(int id)
        {
            RemoveMachineId(new List<int> { id });
        }
        /// <summary>
        /// 移除机器ID
        /// </summary>
        private void RemoveMachineId(List<int> lstMachineId)
        {
            // IDs not present are ignored; the list is re-sorted and the text refreshed even when
            // nothing was removed.
            foreach (int machineId in lstMachineId)
            {
                if (m_MachineId.Contains(machineId))
                {
                    m_MachineId.Remove(machineId);
                }
            }
            m_MachineId.Sort(Sort);
            SetMachineId();
        }
        /// <summary>
        /// 数据排序方法
        /// </summary>
        private int Sort(int id1, int id2)
        {
            // Compares rather than subtracting, so extreme pairs such as int.MinValue and
            // int.MaxValue still sort ascending correctly.
            if (id1 > id2)
            {
                return 1;
            }
            else if (id1 < id2)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    
        /// <summary>
        /// 机器数据
        /// </summary>
        public ObservableCollection<WpfMachine> Machines{get;set;}
        /// <summary>
        /// 设置机器的选择状态
        /// </summary>
        public void SetMachineCheckStatus(bool isAllCheck)
        {
            // The flag is set directly instead of recomputed, and each machine is updated with its
            // handler detached so its notification does not also add or remove its ID one at a
            // time.
            IsAllCheck = isAllCheck;
            foreach (WpfMachine machine in Machines)
            {
                RemovePropertyChangeEvent(machine);
                machine.IsChecked = isAllCheck;
                AddPropertyChangeEvent(machine);
            }
            // All machine IDs are then added or removed in one batch; when unchecking, selected
            // IDs that belong to no machine in this group stay selected.
            List<int> lstMachineId = (from s in Machines select s.MachineId).ToList();
            if (isAllCheck)
            {
                AddMachineId(lstMachineId);
            }
            else
            {
                RemoveMachineId(lstMachineId);
            }
        }
        /// <summary>
        /// 添加机器
        /// </summary>
        private void AddMachines(List<int> lstMachineId)
        {
            // Detaches handlers from any previous machines before the collection is refilled.
            ClearMachines();
            foreach (int id in lstMachineId)
            {
                bool isChecked = m_MachineId.Contains(id);
                // The initial state goes through the constructor, which sets the field without
                // raising IsChecked, so creating a machine does not change the selection.
                WpfMachine machine = new WpfMachine(id,isChecked);
                AddPropertyChangeEvent(machine);
                Machines.Add(machine);
            }
        }     
        /// <summary>
        /// 清理机器
        /// </summary>
        private void ClearMachines()
        {
            foreach (WpfMachine machine in Machines)
            {
                RemovePropertyChangeEvent( machine);
            }
            Machines.Clear();
        }

        /// <summary>
        /// 每个Wpf机器状态改变的处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wpfMachine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked matters. A checked machine's ID is added and an unchecked one's
            // removed, each re-sorting the list and refreshing the text, and then the select-all
            // flag is recomputed from the new selection.
            WpfMachine wpfMachine = sender as WpfMachine;
            switch (e.PropertyName)
            {
                case "IsChecked":
                    bool isChecked = wpfMachine.IsChecked;
                    int machineId = wpfMachine.MachineId;
                    if (isChecked)
                    {
                        AddMachineId(machineId);
                    }
                    else
                    {
                        RemoveMachineId(machineId);
                    }
                    SetIsAllCheck();
                    break;
                default: 
                    break;
            }
        }
        /// <summary>
        /// 给Wpf机器添加状态改变事件
        /// </summary>
        /// <param name="wpfMachine"></param>
        private void AddPropertyChangeEvent(WpfMachine wpfMachine)
        {
            if (wpfMachine != null)
            {
                wpfMachine.PropertyChanged += wpfMachine_PropertyChanged;
            }
        }

        /// <summary>
        /// 移除Wpf机器状态改变事件
        /// </summary>
        /// <param name="wpfMachine"></param>
        private void RemovePropertyChangeEvent(WpfMachine wpfMachine)
        {
            if (wpfMachine != null)
            {
                wpfMachine.PropertyChanged -= wpfMachine_PropertyChanged;
            }
        }

        /// <summary>
        /// 获取Channel中定义的通道组
        /// </summary>
        public Channel.MapTeam GetMapTeam()
        {
            // The exported IDs are zero-based: each selected ID is written minus one into m_ID in
            // list order, so a selection of 1, 2, 5 gives m_Count 3 and m_ID starting 0, 1, 4.
            Channel.MapTeam mapTeam = new Channel.MapTeam();
            mapTeam.m_TeamName = this._GroupName;
            mapTeam.m_TeamID = this.TeamId;
            int count = m_MachineId.Count;
            mapTeam.m_Count = count;
            for (int index = 0; index < count; index++)
            {
                mapTeam.m_ID[index] = m_MachineId[index] - 1;
            }
            return mapTeam;
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Detaching the handler from every machine and emptying the collection drops the
            // group's links to its machines.
            ClearMachines();
        }
  
        /// <summary>
        /// 属性改变通知
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // Raises the event only when a listener is attached.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
