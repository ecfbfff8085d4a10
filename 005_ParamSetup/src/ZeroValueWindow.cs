/*
 * Window that lists each selected channel's zero value after balancing and summarises failures in
 * a tip above the table. SetParam turns hardware channels into WPF channels and key/value wrappers
 * and passes them to the base window. InitValue then adds one entry to Results per channel for
 * each recognised column, in column order. Balanced channels show their ZeroValue parameter in
 * green, or in red when the zero is overloaded, while unbalanced channels show red text. The tip
 * names the failed and the overloaded channels, with each list capped at MaxDisplayCount;
 * WpfColumn, ZeroValueResult and WpfPointParam are change-notifying items for binding.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using Channel;
using Algorithm;
using ObdeVio;
using FenbeVel;

namespace ParamSetup
{
	class ZeroValueWindow : BaseInfoWindow
	{
        static bool m_bInitCommonColumnMgr = false;
        static CommonColumnMgr m_CommonColumnMgr = new CommonColumnMgr();
        /// <summary>
        /// Column names come from localized text; InitValue compares against them to decide what
        /// each column shows.
        /// </summary>
        static readonly string ConstSignalName = MultiLanguage.GetText(7159);
        static readonly string ZeroVal = MultiLanguage.GetText(7322);

        /// <summary>
        /// 最大显示通道数
        /// </summary>
        static readonly int MaxDisplayCount;

        static ZeroValueWindow()
        {
            // The cap is read from localized text 7363, and an empty entry or a value of zero or
            // less falls back to 30.
            int iMaxDisplayCount = 0;
            string strMaxDisplayCount = MultiLanguage.GetText(7363);
            if (!string.IsNullOrEmpty(strMaxDisplayCount))
            {
                iMaxDisplayCount = strMaxDisplayCount.ToInt();
            }
            if (iMaxDisplayCount <= 0)
            {
                iMaxDisplayCount = 30;
            }

            MaxDisplayCount = iMaxDisplayCount;
        }

		public ZeroValueWindow()
		{
            this.Title = MultiLanguage.GetText(7323);
			this.Height=400;
			// The summary tip is red, and SetVisibility keeps it visible.
			tbTip.Foreground = Brushes.Red;
			this.WindowState = System.Windows.WindowState.Maximized;
		}	

        protected override void SetVisibility()
        {
            tbTip.Visibility = System.Windows .Visibility.Visible ;
        }

		public void SetParam(List<WPFChannel> lstWPFChannel, Common.IHardWareCtrl n_IHardWareCtrl, IMainController n_IMainController)
		{
            List<Channel_Key_Value> lstChannel = new List<Channel_Key_Value>();
            foreach (WPFChannel wpfChannel in lstWPFChannel)
            {
                // Each WPF channel's hardware channel is wrapped, so lstChannel runs parallel to
                // lstWPFChannel.
                lstChannel.Add(new Channel_Key_Value(wpfChannel.m_HardChannel));
            }
            this.SetParam(lstChannel, lstWPFChannel, n_IHardWareCtrl, n_IMainController);
		}

        public void SetParam(List<HardChannel> lstHard, IMainController iMainController)
        {
            // Builds WPF channels from the raw hardware list and takes the hardware controller
            // from the main controller.
            List<WPFChannel> wpfChannels = ChannelSetup.CreateWpfChannels(lstHard, iMainController);

            this.SetParam(wpfChannels, iMainController .GetHardWareCtrl (), iMainController);
        }

        protected override void InitButtonPanel()
        {
            this.buttonPanel.Children.Clear();

            // Existing buttons are cleared first, so only Export and then OK remain.
            AddButton(7086, btnExport);
            AddButton(7085, btnSure);
        }

        protected override CommonColumnMgr GetCommonColumnMgr()
        {
            return m_CommonColumnMgr;
        }

        protected override void InitCommonColumnMgr()
        {
            // The flag and the column manager are static, so the two columns are added once per
            // process and shared by every window instance.
            if (m_bInitCommonColumnMgr)
            {
                return;
            }
            m_bInitCommonColumnMgr = true;
            m_CommonColumnMgr.Add(ConstSignalName, true, true);
            m_CommonColumnMgr.Add(ZeroVal, true, true);
        }

		protected override void InitValue()
		{
			TextBlock Tbk = tbTip;
            // Results and the tip are cleared before the early returns, so having no columns or no
            // selected channels leaves both empty.
            this.Results.Clear();
			Tbk.Inlines.Clear();

			List<CommonColumn> lstColumn = m_CommonColumnMgr.GetUseColumn();
			if (lstColumn.Count <= 0)
			{
				return;
			}

			Dictionary<WPFChannel,Channel_Key_Value> dic = GetSelectChannel();
			if (dic.Count == 0)
			{
				return;
			}

            List<HardChannel> lstNotSuccessChannel = new List<HardChannel>();
            List<HardChannel> lstZeroOverLoadChannel = new List<HardChannel>();

            foreach (WPFChannel wpfChannel in dic.Keys)
			{
				foreach (CommonColumn column in lstColumn)
				{
					string columnName = column.m_ColumnName;
					if (columnName == ConstSignalName)
					{
						this.Results.Add(new WpfColumn(wpfChannel.ChannelName, Brushes.Black));
						continue;
					}
					else if (columnName == ZeroVal)
					{
                        HardChannel ch = wpfChannel.m_HardChannel;
						Signal s = wpfChannel.Signal;
						string strValue = null;

						ZeroValueResult ret = null;
                        // IsBalance chooses between a measured value and the not-balanced text;
                        // the overload check applies only to balanced channels.
                        if (ch.IsBalance())
						{
							object value;
							s.GetParamValue("ZeroValue", ch.m_fltZeroValue, out value);
							// The parameter value passes through its string form, is parsed to
							// float and is rounded to three decimals for display.
							strValue = value.ToString().ToFloat().Round(3).ToString();

                            if (ch.IsZeroOverload())
							{
								lstZeroOverLoadChannel.Add(ch);
                                ret = new ZeroValueResult(Brushes.Red, strValue);
							}
							else
							{
                                ret = new ZeroValueResult(Brushes.Green, strValue);
							}
						} 
						else
						{
                            // An unbalanced channel is recorded here for the failure summary.
                            lstNotSuccessChannel.Add(ch);
                            strValue = MultiLanguage.GetText(7336);
                            ret = new ZeroValueResult(Brushes.Red, strValue);
						}
						Results.Add(ret);

					}
				}
			}

            string strNotSuccessShow = GetShowString(lstNotSuccessChannel);
            string strZeroOverLoadShow = GetShowString(lstZeroOverLoadChannel);

            if (!string.IsNullOrEmpty(strNotSuccessShow))
            {
                // Text 7361 serves as a format string, with the channel list in place of {0}.
                Run run1 = new Run { Text = string.Format(MultiLanguage.GetText(7361), strNotSuccessShow) };
                Tbk.Inlines.Add(run1);
            }

            // A line break is added only when both summaries are shown, so a single summary has no
            // stray break.
            if (!string.IsNullOrEmpty(strNotSuccessShow) && !string.IsNullOrEmpty(strZeroOverLoadShow))
            {
                Tbk.Inlines.Add(new LineBreak()); 
            }

            if (!string.IsNullOrEmpty(strZeroOverLoadShow))
            {
                Run run1 = new Run { Text = string.Format(MultiLanguage.GetText(7362), strZeroOverLoadShow) };
                Tbk.Inlines.Add(run1);
            }
        }

        private static string GetShowString(List<HardChannel> lst)
        {
            string str = string.Empty;
            for (int i = 0; i < lst.Count; i++)
            {
                // Only the first MaxDisplayCount channels are listed; with the default of 30 and
                // 40 channels in the list, 10 are left out of the text.
                if (i >= MaxDisplayCount)
                {
                    break;
                }
                str += string.Format("{0},", lst[i].m_cMeaName);
            }

            if (!string.IsNullOrEmpty(str))
            {
                // Drops the trailing comma: names A and B build "A,B," and return "A,B". An empty
                // list returns an empty string, which InitValue skips.
                str = str.Substring(0, str.Length - 1);
            }
            return str;
        }

	}

    public class WpfColumn : INotifyPropertyChanged
    {
        private string _DisplayString;
        public string DisplayString
        {
            get { return _DisplayString; }
            // Raises PropertyChanged on every set, even when the value is unchanged; Brush raises
            // nothing.
            set
            {
                _DisplayString = value;
                OnPropertyChanged("DisplayString");
            }
        }
        public System.Windows.Media.Brush Brush { get; set; }

        public WpfColumn(string str, System.Windows.Media.Brush brush)
        {
            this.DisplayString = str;
            this.Brush = brush;
        }

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }


    /// <summary>
    /// A WpfColumn whose constructor takes the brush first; InitValue uses it for zero-value cells.
    /// </summary>
    class ZeroValueResult : WpfColumn
    {
        public const int m_Dot = 3;
        public ZeroValueResult(System.Windows.Media.Brush brush, string val) : base ( val,brush)
        {
        }
    }

    class WpfPointParam : INotifyPropertyChanged
    {
        #region changed interface

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName) 
        {
            if(PropertyChanged != null) 
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #endregion

        #region property

        private bool _IsChecked;
        public bool IsChecked
        {
            get 
            {
                return _IsChecked;
            }
            set 
            {
                // Notifies only on an actual change, unlike WpfColumn.DisplayString.
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    OnPropertyChanged("IsChecked");
                }		
            }
        }

        public int ParamId { get; set; }

        private string _ParamName;
        public string ParamName
        {
            get 
            {
                return _ParamName;
            }
            set 
            {
                if (_ParamName != value)
                {
                    _ParamName = value;
                    OnPropertyChanged("ParamName");
                }		
            }
        }

        public static WpfPointParam CreatePointParam(string paramName, int paramId, bool isCheck)
        {
            // The initializer sets the properties before any handler can be attached, so no
            // listener receives these change events.
            WpfPointParam param = new WpfPointParam
                                      {
                                          ParamName = paramName,
                                          ParamId = paramId,
                                          IsChecked = isCheck
                                      };
            return param;
        }

        #endregion
    }
}
