/*
 * Shows two grids of bit assignments read from the hardware controller, one for the DAS-to-LCS
 * direction and one for LCS-to-DAS, and writes them back on OK. SetParam must be called after
 * construction: it fetches both lists, rebuilds the rows as WpfDasLcs items numbered from 1, and
 * hooks the four buttons. The rows are edited in place through the bit text boxes or by loading a
 * file, whose values are matched to rows by command id. Export and OK both rebuild the protocol
 * lists from each row's m_KeyValue, so what is saved or sent is whatever the rows currently hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ObdeVio;
using System.Collections.ObjectModel;
using Channel;
using ParamCommonControl.OutData;
using System.Diagnostics;
using FenbeVel;

namespace ParamCommonControl
{
    /// <summary>
    /// DasLcsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DasLcsWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// Rows of the left grid, built from the first list returned by GetValrolorIOProtocol and
        /// tagged BitType.DAStoLCS; m_Right holds the second list tagged LCStoDAS.
        /// </summary>
        ObservableCollection<WpfDasLcs> m_Left;
        ObservableCollection<WpfDasLcs> m_Right;

        /// <summary>
        /// Both controller references are null until SetParam runs; btnOk_Click uses them, and the
        /// buttons are only hooked at the end of SetParam.
        /// </summary>
        IHardWareCtrl m_IHardWareCtrl;
        IMainController m_IMainController;


        public DasLcsWindow()
        {
            InitializeComponent();

            // Unhooking on Closed pairs with the AddEvent call made in SetParam.
            this.Closed += DasLcsWindow_Closed;

            Init();
        }

        /// <summary>
        /// The collections are created and bound once here, so later refills in InitWpfDasLcs reach
        /// the grids through collection notifications without rebinding.
        /// </summary>
        void Init()
        {
            m_Left = new ObservableCollection<WpfDasLcs>();
            leftDataGrid.ItemsSource = m_Left;

            m_Right = new ObservableCollection<WpfDasLcs>();
            rightDataGrid.ItemsSource = m_Right;

        }

        public void SetParam(IHardWareCtrl iHardWareCtrl, IMainController iMainController)
        {

            m_IMainController = iMainController;
            m_IHardWareCtrl = iHardWareCtrl;

            // Removing before adding keeps a repeated SetParam call from attaching each button
            // handler twice.
            RemoveEvent();
            
            // 获取谐速器控制的具体数值
            List<Channel_Key_Value> lstDITTOLCS, lstLCSToDIT;
            iHardWareCtrl.GetValrolorIOProtocol(out lstDITTOLCS, out lstLCSToDIT);


            InitWpfDasLcs(lstDITTOLCS, m_Left, BitType.DAStoLCS);

            InitWpfDasLcs(lstLCSToDIT, m_Right, BitType.LCStoDAS);

            AddEvent();
        }
        void AddEvent()
        {
            btnExport.Click += btnExport_Click;
            btnLoad.Click += btnLoad_Click;
            btnCancel.Click += btnCancel_Click;
            btnOk.Click += btnOk_Click;
        }

        void RemoveEvent()
        {
            btnExport.Click -= btnExport_Click;
            btnLoad.Click -= btnLoad_Click;
            btnCancel.Click -= btnCancel_Click;
            btnOk.Click -= btnOk_Click;
        }
        /// <summary>
        /// 初始化DataGrid数据
        /// </summary>
        void InitWpfDasLcs(List<Channel_Key_Value> lstKeyValue, ObservableCollection<WpfDasLcs> lstItems, BitType bitType)
        {
            // A null or empty source list returns before Clear, so the grid keeps whatever rows it
            // already had.
            if ( lstKeyValue == null || lstKeyValue.Count == 0)
            {
                return;
            }
            if (lstItems == null)
            {
                return;
            }

            lstItems.Clear();
            for (int i = 0; i < lstKeyValue.Count; i++)
            {
                Channel_Key_Value tmpKeyValue = lstKeyValue[i];
                // Row numbers are one-based: the third entry of the list becomes row 3.
                WpfDasLcs tmpWpfDasLcs = WpfDasLcs.CreateDasLcs(i + 1, tmpKeyValue, bitType);
                lstItems.Add(tmpWpfDasLcs);
            }

        }

        /// <summary>
        /// Enter commits the bit at once by running the same code as losing focus; the null event
        /// args are not read there.
        /// </summary>
        private void txtBit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtBit_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Writes the typed bit into the row bound to this text box; empty text leaves the row
        /// unchanged.
        /// </summary>
        private void txtBit_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tmpTextBox = sender as TextBox;
            if (tmpTextBox == null)
            {
                return;
            }

            WpfDasLcs tmpWpfDasLcs = tmpTextBox.DataContext as WpfDasLcs;
            if (tmpWpfDasLcs == null)
            {
                return;
            }

            string tmpText = tmpTextBox.Text;
            if (string.IsNullOrEmpty(tmpText))
            {
                return;
            }

            int tmpBit = tmpText.ToInt();

            WpfDasLcs tmpDasLcs = tmpTextBox.DataContext as WpfDasLcs;
            tmpDasLcs.SetBit(tmpBit);

        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            List<Channel_Key_Value> lstReadDASToLCS = null;
            List<Channel_Key_Value> lstReadLCStoDAS = null;


            // The lists are only assigned inside the file callback; if it does not run they stay
            // null and both SetBitValues calls change nothing.
            WpfUtil.OpenFile(3284, ValteRio.Desktop, A =>
            {
                ValrolorFileHelper.Load(A,out lstReadDASToLCS, out lstReadLCStoDAS);
            }, 0);

            // 赋值
            SetBitValues(m_Left, lstReadDASToLCS);
            SetBitValues(m_Right, lstReadLCStoDAS);
        }

        /// <summary>
        /// 用文件中读取的值设置位
        /// </summary>
        /// <param name="lstItems"></param>
        /// <param name="lstKeyValues"></param>
        void SetBitValues(ObservableCollection<WpfDasLcs> lstItems, List<Channel_Key_Value> lstKeyValues)
        {
            // Rows are matched by comparing each row's CommandId with an entry's m_bStatus, and
            // take that entry's m_nValue3 as the new bit; rows with no match keep their bit, and
            // when several entries share an id only the first is used. Example: a row with
            // CommandId 5 and entries (m_bStatus 5, m_nValue3 12) and (5, 20) gets bit 12.
            if (lstItems != null && lstItems.Count > 0 &&
                lstKeyValues != null && lstKeyValues.Count >0)
            {
                foreach ( WpfDasLcs tmpWpfDasLcs in lstItems)
                {
                    int CommandId = tmpWpfDasLcs.CommandId;

                    Channel_Key_Value tmpKeyValue = lstKeyValues.Where(s => s.m_bStatus == CommandId).FirstOrDefault();

                    if (tmpKeyValue != null)
                    {
                        tmpWpfDasLcs.SetBit(tmpKeyValue.m_nValue3);
                    }
                }
            }
        }

        void btnExport_Click(object sender, RoutedEventArgs e)
        {
            bool isSuccess = false;
            string filename = "";

            // filename and isSuccess are captured from the callback so the prompt below can open
            // the written file; if the callback never runs, isSuccess stays false and the error
            // message is shown.
            WpfUtil.SaveFile(3284, ValteRio.Desktop, A =>
            {
                filename = A;
                isSuccess = ValrolorFileHelper.Save(A, GetDAStoLCSList(), GetLCStoDASList());
            }, 4066, false);

            if (isSuccess)
            {
                // Only a true answer opens the saved file, through Process.Start with its path,
                // which hands it to the shell's associated program.
                if (DHMsgBox.Show(3711, DHMsgBoxIcon.Question, null, false, 9) == true)
                {
                    Process.Start(filename);
                }
            }
            else
            {
                DHMsgBox.Show(19411, DHMsgBoxIcon.Error, null, false, 9);
            }
        }

        void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Sampling is stopped before the protocol lists are written to the hardware
            // controller.
            m_IMainController.StopSample(false);

            // 获取LCU数据
            List<Channel_Key_Value> lstIOTODITW = GetDAStoLCSList();
            List<Channel_Key_Value> lstIODITLCS = GetLCStoDASList();

            // 设置LCU数据
            m_IHardWareCtrl.SetValrolorIOProtocol(lstIOTODITW, lstIODITLCS);


            //关闭当前窗口
            this.Close();
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void DasLcsWindow_Closed(object sender, EventArgs e)
        {           
            RemoveEvent();
        }

        /// <summary>
        /// Returns each left row's m_KeyValue in grid order, or a new empty list when there are no
        /// rows, so callers never get null; GetLCStoDASList does the same for the right grid.
        /// </summary>
        List<Channel_Key_Value> GetDAStoLCSList()
        {
            if (m_Left == null || m_Left.Count == 0)
            {
                return new List<Channel_Key_Value>();
            }

            return m_Left.Select(s => s.m_KeyValue).ToList();
        }

        List<Channel_Key_Value> GetLCStoDASList()
        {
            if (m_Right == null || m_Right.Count == 0)
            {
                return new List<Channel_Key_Value>();
            }
            return m_Right.Select(s => s.m_KeyValue).ToList();
        }
    }
}
