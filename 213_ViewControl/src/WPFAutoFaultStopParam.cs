/*
 * Groups the IO, CAN and RS485 work-set parameters and converts them to and from rows of strings.
 * Saving joins the rows in CAN, IO, RS485 order. Loading sorts the rows back into the three groups
 * by which of three column offsets from GetHearInfo's header lists holds a non-empty cell. The
 * stop-by-hand pair wraps this format: save prefixes each row so its data starts at
 * head.GetStopIndex() plus its group's offset, and load strips that prefix and reuses LoadParam.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ViewControl
{
    public class WPFAutoFaultStopParam : INotifyPropertyChanged
    {
        public WPFIOWorkSetParam m_WPFIOWorkSetParam;
        public WPFCANWorkSetParam m_WPFCANWorkSetParam;
        public WPFRS485WorkSetParam m_WPFRS485WorkSetParam;

        /// <summary>
        /// Editable by default; the setter pushes every change down to all three groups.
        /// </summary>
        private bool m_CanModify = true;

        /// <summary>
        /// Header layout used by the stop-by-hand methods to compute padding and prefix widths.
        /// </summary>
        GetHearInfo head = new GetHearInfo();        

        public WPFAutoFaultStopParam()
        {
            m_WPFIOWorkSetParam = new WPFIOWorkSetParam();
            m_WPFCANWorkSetParam = new WPFCANWorkSetParam();
            m_WPFRS485WorkSetParam = new WPFRS485WorkSetParam();
        }

        public bool CanModify
        {
            get
            {
                return m_CanModify;
            }
            set
            {
                m_CanModify = value;
                SetModify(m_CanModify);
                OnPropertyChanged("CanModify");
            }
        }

        private void SetModify(bool canmodify)
        {
            m_WPFIOWorkSetParam.CanModify = canmodify;
            m_WPFCANWorkSetParam.CanModify = canmodify;
            m_WPFRS485WorkSetParam.CanModify = canmodify;
        }


        //保存参数
        public List<List<string>> SaveParam()
        {
            List<List<string>> lstallstr = new List<List<string>>();
            foreach (WPFMessage wpfmessage in m_WPFCANWorkSetParam.m_ListWPFMessage)
            {
                // A CAN message can add several rows, while each IO and RS485 parameter adds
                // exactly one.
                lstallstr.AddRange(wpfmessage.SaveParam());
            }

            foreach (WPFIOSignalParam Param in m_WPFIOWorkSetParam.m_ListWPFIOParam)
            {
                lstallstr.Add(Param.SaveStopIOParam());
            }

            foreach (WPFRS485BaseParam Param in m_WPFRS485WorkSetParam.m_ListWPFRS485Param)
            {
                lstallstr.Add(Param.SaveParam());
            }

            return lstallstr;
        }

        //载入参数
        public void LoadParam(List<List<string>> lstallstr)
        {
            GetHearInfo headinfo = new GetHearInfo();

            List<List<string>> lstCANStr = new List<List<string>>();
            List<List<string>> lstRs485Str = new List<List<string>>();
            List<List<string>> lstIOStr = new List<List<string>>();

            foreach (List<string> lstr in lstallstr)
            {
                // A row goes to CAN if its first cell is set, else to IO if the cell at the CAN
                // header count is set, else to RS485 if the cell after the CAN and IO header
                // columns is set; rows matching none are dropped. Each row must be long enough to
                // reach the columns tested.
                if (!String.IsNullOrEmpty(lstr[0]) && lstr[0] != "")
                {
                    lstCANStr.Add(lstr);
                }
                else if (!String.IsNullOrEmpty(lstr[headinfo.m_ListCAN.Count]) && lstr[headinfo.m_ListCAN.Count] != "")
                {
                    // Strips the CAN columns in place, so the caller's row is changed; for
                    // example, with 10 CAN headers an IO row's cell 10 becomes cell 0.
                    lstr.RemoveRange(0, headinfo.m_ListCAN.Count);
                    lstIOStr.Add(lstr);
                }
                else if (!String.IsNullOrEmpty(lstr[headinfo.m_ListCAN.Count + headinfo.m_ListAutoIO.Count]) && lstr[headinfo.m_ListCAN.Count + headinfo.m_ListAutoIO.Count] != "")
                {
                    lstr.RemoveRange(0, headinfo.m_ListCAN.Count + headinfo.m_ListAutoIO.Count);
                    lstRs485Str.Add(lstr);
                }
            }


            m_WPFCANWorkSetParam.LoadParam(lstCANStr);
            m_WPFIOWorkSetParam.LoadStopIOParam(lstIOStr);
            m_WPFRS485WorkSetParam.LoadParam(lstRs485Str);
        }

        
        public List<List<string>> SaveStopByHandParam()
        {
            List<List<string>> lstallstr = new List<List<string>>();
            // Rows are classed by position: the first nCANCount as CAN, the next
            // m_ListWPFIOParam.Count as IO and the rest as RS485. This lines up with SaveParam
            // only when each CAN message yields one row per channel.
            for (int i = 0; i < SaveParam().Count; i++)
            {
                List<string> lstr = new List<string>();
                lstr.Add("");
                int nCANCount = GetCANChannelCount(m_WPFCANWorkSetParam.m_ListWPFMessage);
                if (i < nCANCount)
                {
                    lstr.Add("StopByHandCAN");
                    // Two cells are already present, so padding starts at 2; for example, with
                    // GetStopIndex() at 5 a CAN row gets three blanks and its data starts at
                    // column 5.
                    for (int j = 2; j < head.GetStopIndex() ; j++)
                    {
                        lstr.Add("");
                    }
                    lstr.AddRange(SaveParam()[i]);
                    lstallstr.Add(lstr);
                }
                else if (i >= nCANCount && i < m_WPFIOWorkSetParam.m_ListWPFIOParam.Count + nCANCount)
                {
                    lstr.Add("StopByHandIO");
                    // The extra CAN header width matches LoadParam, which finds IO rows by a
                    // non-empty cell at that offset once the prefix is removed.
                    for (int j = 2; j < head.GetStopIndex() + head.m_ListCAN.Count; j++)
                    {
                        lstr.Add("");
                    }
                    lstr.AddRange(SaveParam()[i]);
                    lstallstr.Add(lstr);
                }
                else
                {
                    lstr.Add("StopByHandRS485");
                    for (int j = 2; j < head.GetStopIndex() + head.m_ListCAN.Count + head.m_ListAutoIO.Count; j++)
                    {
                        lstr.Add("");
                    }
                    lstr.AddRange(SaveParam()[i]);
                    lstallstr.Add(lstr);
                }
            }


            return lstallstr;
        }

        private int GetCANChannelCount(ObservableCollection<WPFMessage> lstmessage)
        {
            int ncount = 0;

            foreach (WPFMessage message in lstmessage)
            {
                ncount += message.LstChannel.Count;
            }

            return ncount;
        }

        public void LoadStopByHandParam(List<List<string>> lstallstr)
        {
            // All three groups are emptied before loading so earlier entries do not remain.
            m_WPFCANWorkSetParam.m_ListWPFMessage.Clear();
            m_WPFIOWorkSetParam.m_ListWPFIOParam.Clear();
            m_WPFRS485WorkSetParam.m_ListWPFRS485Param.Clear();

            List<List<string>> lststr = new List<List<string>>();
            foreach (List<string> lstr in lstallstr)
            {
                // Removes the blank cell, the kind tag and the padding in place, leaving each row
                // in the layout LoadParam expects; the kind tag itself is never read.
                lstr.RemoveRange(0, head.GetStopIndex());
                lststr.Add(lstr);
            }

            LoadParam(lststr);
        }



        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
