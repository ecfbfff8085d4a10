/*
 * Builds a maximized result window that lists one cell per active column for each selected
 * channel. The column set is shared by every instance and is built only once, by
 * InitCommonColumnMgr. BeginInitUI stores the NewResistMeasure flag, which InitValue and
 * SetVisibility both read, so it must be set before they run. InitValue pairs each WPFChannel with
 * its Channel_Key_Value, then picks a text and a brush for every column and appends them to
 * Results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections.Generic;
using Channel;
using Microsoft.Win32;
namespace ParamSetup
{
    class CheckResultWindow : BaseInfoWindow
    {
        public CheckResultWindow()
        {
            this.Title = ObdeVio.MultiLanguage.GetText(7084);
            this.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// 初始化按钮面板
        /// </summary>
        protected override void InitButtonPanel()
        {
            // Clearing first keeps repeated calls from stacking duplicate buttons. The export
            // button is added before the confirm button.
            buttonPanel.Children.Clear();
            AddButton(7086, btnExport);
            AddButton(7085, btnSure);
        }

        /// <summary>
        /// 提示是否可见
        /// </summary>
        protected override void SetVisibility()
        {
            int nInstrumentType, nInterfaceType;
            m_MainController.GetDefaultInstrumentInfo(out nInstrumentType, out nInterfaceType);
            // The tip is hidden for instrument types 81, 116 and 132 in any mode. It is also
            // hidden in new resistance mode for any type that Is5921Kilomeganet5929 accepts. Every
            // other case shows the localized tip text.
            if (nInstrumentType == 81 ||
                nInstrumentType == 116 ||
                nInstrumentType == 132 ||
                (m_IsNewResistMeasure && Is5921Kilomeganet5929(nInstrumentType, nInterfaceType)))
            {
                tbTip.Visibility = Visibility.Collapsed;
                // The text is emptied as well as collapsed, so no earlier tip remains in the
                // control.
                tbTip.Text = "";
            }
            else
            {
                tbTip.Visibility = Visibility.Visible;
                tbTip.Text = ObdeVio.MultiLanguage.GetText(7264);
            }
        }


        /// <summary>
        /// 是否是5921兆欧5929
        /// </summary>
        /// <param name="nInstrumentType"></param>
        /// <param name="nInterfaceType"></param>
        /// <returns></returns>
        private static bool Is5921Kilomeganet5929(int nInstrumentType, int nInterfaceType)
        {
            // Type 55 matches with any interface, but type 33 matches only with interface 7. For
            // example, (33, 7) gives true and (33, 5) gives false.
            if (nInstrumentType == 55 ||
                (nInterfaceType == 7 && nInstrumentType == 33))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是新版的电阻测试
        /// </summary>
        private bool m_IsNewResistMeasure;

        /// <summary>
        /// 开始初始化对话框
        /// </summary>
        protected override void BeginInitUI()
        {
            base.BeginInitUI();

            // Only text that parses to exactly 1 enables the new mode. A missing or empty value,
            // "2", or "abc" (which TryParse leaves at 0) all give false.
            string strTemp = m_MainController.GetQuery().GetDataValue("NewResistMeasure");
            int nNewResistMeasure = 0;
            if (!string.IsNullOrEmpty(strTemp))
            {
                int.TryParse(strTemp, out nNewResistMeasure);
            }
            m_IsNewResistMeasure = nNewResistMeasure == 1;
        }

        /// <summary>
        /// 初始化值
        /// </summary>
        protected override void InitValue()
        {
            // Clearing first keeps a second call from appending a duplicate set of rows.
            Results.Clear();
            List<CommonColumn> columnList = m_CommonColumnMgr.GetUseColumn();

            if (columnList.Count <= 0)
            {
                return;
            }

            Dictionary<WPFChannel, Channel_Key_Value> channelInfo = GetSelectChannel();
            if (channelInfo.Count == 0)
            {
                return;
            }

            int nInstrumentType = 0, nInterfaceType = 0;
            if (m_MainController != null)
            {
                m_MainController.GetDefaultInstrumentInfo(out nInstrumentType, out nInterfaceType);
            }

            // Results is a flat list, one cell per column for each channel. For example, 3
            // channels with 4 columns give 12 cells, and cells 0 to 3 belong to the first channel.
            foreach (WPFChannel key in channelInfo.Keys)
            {
                Channel_Key_Value keyValue = channelInfo[key];
                foreach (CommonColumn column in columnList)
                {
                    // Columns are matched by their localized display text against the static name
                    // fields. Matching only works because InitCommonColumnMgr registered these
                    // same strings.
                    string strColumnName = column.m_ColumnName;
                    // A column that matches none of the branches still adds an empty black cell,
                    // so every row keeps the same cell count.
                    string value = "";
                    Brush brush = Brushes.Black;
                    if (strColumnName == SIGNALNAMESTR)
                    {
                        value = key.ChannelName;
                    }
                    else if (strColumnName == EIDSTR)
                    {
                        value = key.EID;
                    }
                    else if (strColumnName == SIGNALDETAILSTR)
                    {
                        value = key.SignalDetail;
                    }
                    else if (strColumnName == A0)
                    {
                        // The first A column shows m_fltValue2 and the second shows m_fltValue4.
                        value = keyValue.m_fltValue2.ToString();
                    }
                    else if (strColumnName == A1)
                    {
                        value = keyValue.m_fltValue4.ToString();
                    }
                    else if (strColumnName == RESULTSTR)
                    {
                        // In new resistance mode the cell shows one of two localized texts: green
                        // when status is 1, red otherwise. In the older mode, status 1 shows the
                        // measured value in green. Any other status shows text 7022 in red, so
                        // status 0 gives red 7022.
                        if (m_IsNewResistMeasure)
                        {
                            if (keyValue.m_bStatus == 1)
                            {
                                value = ObdeVio.MultiLanguage.GetText(7040);
                                brush = Brushes.Green;
                            }
                            else
                            {
                                value = ObdeVio.MultiLanguage.GetText(7041);
                                brush = Brushes.Red;
                            }
                        }
                        else if (keyValue.m_bStatus == 1)
                        {
                            value = keyValue.m_fltValue.ToString();
                            brush = Brushes.Green;
                        }
                        else
                        {
                            value = ObdeVio.MultiLanguage.GetText(7022);
                            brush = Brushes.Red;
                        }
                    }

                    Results.Add(new WpfColumn(value, brush));
                }
            }
        }

        /// <summary>
        /// Status 1 writes the measured value and leaves the caller's brush as it was. Status 0 and
        /// every other status both turn the brush red, with texts 7291 and 7290 respectively;
        /// status 2, for example, gives red 7290.
        /// </summary>
        private static void FillCommonValueAndBrush(Channel_Key_Value key, out string strValue, ref Brush brush)
        {
            if (key.m_bStatus == 1)
            {
                strValue = key.m_fltValue.ToString();
            }
            else if (key.m_bStatus == 0)
            {
                strValue = ObdeVio.MultiLanguage.GetText(7291);
                brush = Brushes.Red;
            }
            else
            {
                strValue = ObdeVio.MultiLanguage.GetText(7290);
                brush = Brushes.Red;
            }
        }

        protected override CommonColumnMgr GetCommonColumnMgr()
        {
            return m_CommonColumnMgr;
        }

        protected override void InitCommonColumnMgr()
        {
            // Because the flag is static, the column set is built only once. Later windows reuse
            // it even if EID support or the IsTestAD value has changed since then.
            if (m_bInitCommonColumnMgr)
            {
                return;
            }

            m_bInitCommonColumnMgr = true;
            // The resulting column order is signal name, EID (when supported), the two A columns
            // (when IsTestAD is "1"), signal detail, then result.
            m_CommonColumnMgr.Add(SIGNALNAMESTR, true, false);
            bool isSupportEid = this.m_HardWareCtrl.IsSupportEID();
            if (isSupportEid)
            {
                m_CommonColumnMgr.Add(EIDSTR, false, false);
            }

            // Only the exact string "1" counts, so a missing value or any other text leaves the A
            // columns out.
            bool bIsADStatus = (this.m_MainController.GetQuery().GetDataValue("IsTestAD") == "1");
            if (bIsADStatus)
            {
                m_CommonColumnMgr.Add(A0, true, false);
                m_CommonColumnMgr.Add(A1, true, false);
            }
            m_CommonColumnMgr.Add(SIGNALDETAILSTR, false, false);
            m_CommonColumnMgr.Add(RESULTSTR, true, true);
        }

        #region "静态成员"

        /// <summary>
        /// These two fields are static, so every window shares one column manager and one init
        /// flag.
        /// </summary>
        private static bool m_bInitCommonColumnMgr = false;
        private static CommonColumnMgr m_CommonColumnMgr = new CommonColumnMgr();

        /// <summary>
        /// The names are read once, when the type initializes. They serve both as column headers
        /// and as the keys InitValue matches on.
        /// </summary>
        private static readonly string SIGNALNAMESTR = ObdeVio.MultiLanguage.GetText(7159);
        private static readonly string EIDSTR = ObdeVio.MultiLanguage.GetText(7260);
        private static readonly string SIGNALDETAILSTR = ObdeVio.MultiLanguage.GetText(405);
        private static readonly string RESULTSTR = ObdeVio.MultiLanguage.GetText(7088);
        //取出电压值
        private static readonly string A0 = ObdeVio.MultiLanguage.GetText(7302);
        private static readonly string A1 = ObdeVio.MultiLanguage.GetText(7303);

        #endregion
    }
}
