/*
 * Holds the CAN messages sent during an emergency stop as bindable WPFMessage objects. LoadParam
 * groups the flat imported rows into messages by their first two fields, builds each message with
 * its hardware and channels, and then marks the channels that other channels refer to. CanModify
 * pushes the edit lock down to every message it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Channel;
using System.Collections.ObjectModel;
using System.ComponentModel;
namespace ViewControl
{
    public class WPFCANWorkSetParam:INotifyPropertyChanged
    {
        public ObservableCollection<WPFMessage> m_ListWPFMessage;
        private bool m_CanModify = true;
        public WPFCANWorkSetParam()
        {
            this.m_ListWPFMessage = new ObservableCollection<WPFMessage>();
        }
         public bool CanModify
        {
            get { return m_CanModify; }
            set
            {
                m_CanModify = value;
                // The lock is copied to every existing message before the change is announced.
                // Messages added later keep their own value.
                SetModify(m_CanModify);
                OnPropertyChanged("CanModify");
            }
        }
         private void SetModify(bool canmodify)
         {
             foreach (var item in this.m_ListWPFMessage)
             {
                 item.CanModify=canmodify;
             }
         }
        /// <summary>
        /// Each row starts with the hardware text and the message name, as written by
        /// WPFMessage.SaveParam. Rows sharing both fields form one message.
        /// </summary>
        public void LoadParam(List<List<string>> lststr)
        {
            List<string> ListMes=new List<string>();
            // Collects the distinct keys in first-seen order, so messages keep their file order.
            // For example, two rows "CAN1-1","M1" and one row "CAN1-1","M2" give the keys
            // "CAN1-1M1" and "CAN1-1M2".
            foreach (List<string> lstone in lststr)
            {
                if (!ListMes.Contains(lstone[0] + lstone[1]))
                {
                    ListMes.Add(lstone[0] + lstone[1]);
                }
            }
            List<string> lst1 = null;
            foreach (var item in ListMes)
            {
              List<List<string>>  lstone=new List<List<string>>();
                 
                foreach (List<string> one in lststr)
                {
                    // The hardware is taken from the group's own rows.
                    if (item == one[0] + one[1])
                    {
                        lst1 = one;
                        lstone.Add(one);
                    }
                }
                WorkFlowCANMessageParam cobj = new WorkFlowCANMessageParam();
                // Message type 1 makes CreateWPFMessage treat the message as transmit, since only
                // 0 means receive.
                cobj.m_nMsgType=1;
                // lst1 is the last row of the current group, because the inner loop overwrites it
                // for each match.
                HardwareInfo hardinfo = ExportAndImportFile.CreateHardwareInfo(lst1[0]);
                WPFMessage  Wpfmes1 = WPFMessage.CreateWPFMessage(cobj, hardinfo, m_ListWPFMessage);
                // Messages whose hardware text yields no channel are dropped.
                if (hardinfo.m_HardChannel!=null)
                {
                    Wpfmes1.LoadParam(lstone);
                    this.m_ListWPFMessage.Add(Wpfmes1);
                }
            }
            // Runs only after every message is loaded, so a reference can point to a message that
            // comes later in the file.
            foreach (var item in m_ListWPFMessage)
            {
                foreach (var itemp in item.LstChannel)
                {
                    if (itemp.IsUseRelation == 1&&itemp.RelMessName!=""&&itemp.RelChnName!="")
                    {
                        WPFChannel relparam = GetRelParamFromName(itemp.RelMessName, itemp.RelChnName);
                        if (relparam != null)
                        {
                            // The referenced channel's HasRelated is set to 0 and pushed into its
                            // underlying signal parameter.
                            relparam.HasRelated = 0;
                            relparam.ModifyCANSignalParam(ChannelParamType.Channel_HasRelated);
                        }
                    }
                   
                }
            }
        }

        /// <summary>
        /// Returns the last matching channel when names repeat, and null when nothing matches.
        /// </summary>
        private WPFChannel GetRelParamFromName(string mesName, string chnName)
        {
            WPFChannel relparam = null;
            foreach (var item in m_ListWPFMessage)
            {
                if (mesName == item.MsgName)
                {
                    foreach (var itemp in item.LstChannel)
                    {
                        if (chnName == itemp.ChnName)
                        {
                            relparam = itemp;
                        }
                    }
                }
            }
            return relparam;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
