/*
 * Base user control for floating views that list machine connections. The constructor creates the
 * ObservableCollection that subclasses fill. SetParam caches the hardware controller and the
 * online group channel manager taken from the main controller. GetItemCount reports how many items
 * the collection holds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Common;
using System.Collections.ObjectModel;
using Channel;

namespace ParamCommonControl.MachineFloat
{
    public class BaseFloatView : System.Windows.Controls.UserControl
    {
        protected ObservableCollection<ConnectionItem> m_Machines;
        protected IHardWareCtrl m_HardWareCtrl;
        protected IMainController m_MainControl;
        protected Channel.GroupChannelManage m_GroupChannelManage;
        /// <summary>
        /// Public callback for hosts; nothing in this class invokes it.
        /// </summary>
        public Action<string> SetTitle;

        public BaseFloatView()
        {
            m_Machines = new ObservableCollection<ConnectionItem>();
        }
        /// <summary>
        /// The base ignores lstKey; overrides call it to get the controllers cached before using
        /// them.
        /// </summary>
        public virtual void SetParam(IMainController mainControl, List<Channel_Key_Value> lstKey)
        {
            m_MainControl = mainControl;
            m_HardWareCtrl = mainControl.GetHardWareCtrl();
            m_GroupChannelManage = mainControl.GetOnLineGroupChannelManage();
        }

        public int GetItemCount()
        {
            return m_Machines.Count;
        }
    }
}
