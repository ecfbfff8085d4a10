/*
 * WinForms panel that chooses acquisition settings for voltage-balance calibration. Initialize
 * loads any saved parameter node for the current item from the template, fills the combo boxes
 * from the hardware, and then lets the saved values override the defaults. Download stops sampling
 * and pushes the selections to the hardware. It then resumes sampling and saves the selections
 * back into the template. Every combo change raises ParameterChanged, and a full-scope change also
 * updates FullScope and raises SelectedScopeChanged. Initialize must run before Download, because
 * Download reads the frequency array that Initialize stores in cbSampleFreq.Tag.
 */
#region Using Directives

using System.Collections.Generic;
using System.Xml;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Channel;

using DORVAREN.Demarcate;

#endregion




namespace DORVAREN.Demarcate.VoltageBalanceScope
{
	/// <summary>
	/// 电压平衡参数控制
	/// </summary>
	public class VoltageBalanceControl : ADemarcateParameterControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbAntiFilter;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.ComboBox cbFullScope;
		private System.Windows.Forms.ComboBox cbUpperFreqs;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.ComboBox cbInputMode;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.ComboBox cbMeasureType;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.ComboBox cbSampleFreq;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// Stays null until a template node is found or Download runs, so the Parameter getter can
		/// return null.
		/// </summary>
		private LowerFreqPrecision.LowerFreqParameter m_VoltageBalanceParameter;

		#region 构造

		public VoltageBalanceControl()
			: base()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

		}

		#endregion

		#region 公开属性
		/// <summary>
		/// 显示模式
		/// </summary>
		public override bool DisplayMode
		{
			set
			{
				base.DisplayMode = value;
			}
			get
			{
				return base.DisplayMode;
			}
		}

		/// <summary>
		/// Keeps 10000 until Initialize restores a saved value or the user picks another full
		/// scope.
		/// </summary>
		private int m_fullScope=10000;

        private void OnSelectedFullScopeChanged(object sender, EventArgs e)
        {
            // Full-scope item text must parse as an integer; for example, the item "5000" gives
            // 5000.
            int tgtFull = Convert.ToInt32(this.cbFullScope.SelectedItem.ToString());
            ScopeChangedEventArgs eve = new ScopeChangedEventArgs
            {
                FullValue = tgtFull
            };
            // The field is stored before the event is raised, so handlers that read FullScope see
            // the new value.
            m_fullScope = tgtFull;
            if (this.m_SelectedScopeChanged != null)
            {
                this.m_SelectedScopeChanged(this, eve);
            }

        }

		public int FullScope
		{
			get { return m_fullScope; }
		}

		#endregion


		#region ADemarcateParameterControl 成员

		/// <summary>
		/// 初始化
		/// </summary>
		public override void Initialize()
		{
			this.Enabled = DisplayMode;
			ReadParameterFromTemplate();

			// 填充采样频率
			float[] sampleFreqList = DemarcateEnv.Instance.HardWare.GetSampleFreqList();
			// Tag holds the raw floats in the same order as Items, so Download can map
			// SelectedIndex back to a frequency without parsing the formatted text.
			this.cbSampleFreq.Tag = sampleFreqList;
			int sampleIndex = -1;
			this.cbSampleFreq.Items.Clear();
			for (int i = 0; i < sampleFreqList.Length; i++)
			{
				float tempSampleFreq = sampleFreqList[i];
				this.cbSampleFreq.Items.Add(DemarcateEnv.Instance.ToFrequenceString(tempSampleFreq));
				// This loop has no break, so if several entries equal the hardware's current
				// frequency, the last one is selected.
				if (tempSampleFreq == DemarcateEnv.Instance.HardWare.GetSampleFreq())
				{
					sampleIndex = i;
				}
			}



			// A saved frequency overrides the hardware default, and the first match wins. If the
			// saved value is not in the list, the hardware choice stays. If neither matches, the
			// index stays at -1 and nothing is selected.
			if (m_VoltageBalanceParameter!=null && m_VoltageBalanceParameter.SampleFrequency>0 )
			{
				for (int i = 0; i < sampleFreqList.Length; i++)
				{
					float tempSampleFreq = sampleFreqList[i];
					if (m_VoltageBalanceParameter.SampleFrequency == tempSampleFreq)
					{
						sampleIndex = i;
						break;
					}
				}	
			}
		
			// Setting the index can raise SelectedIndexChanged, and therefore ParameterChanged,
			// during initialization.
			this.cbSampleFreq.SelectedIndex = sampleIndex;
			

			// 填充测量类型
			this.cbMeasureType.Items.Clear();
			this.cbMeasureType.Items.Add(ObdeVio.MultiLanguage.GetText(35467));

			// Only one measure type is offered, which matches Download always saving MeasureType
			// as 0.
			this.cbMeasureType.SelectedIndex = 0;
			
			// 初始化硬件参数
			List<HardChannel> usefullChannels = DemarcateEnv.Instance.UsefullChannels(0);
			// With no usable channel, the method returns early and the four hardware combos stay
			// unfilled.
			if (usefullChannels.Count < 1)
			{
				return;
			}
		   
			// 初始化差模量程
			this.BindCombobox(cbInputMode, usefullChannels[0], 12);
			if (m_VoltageBalanceParameter!=null)
			{
				if (!string.IsNullOrEmpty(m_VoltageBalanceParameter.InputMode))
				{
					cbInputMode.Text=m_VoltageBalanceParameter.InputMode;
				}
			}

			// 初始化满量程
			this.BindCombobox(cbFullScope, usefullChannels[0], 90);
			if (m_VoltageBalanceParameter!=null)
			{
				if (!string.IsNullOrEmpty(m_VoltageBalanceParameter.FullScope))
				{
					cbFullScope.Text=m_VoltageBalanceParameter.FullScope;
					// The field is also set directly, so it is correct even if assigning Text
					// raises no selection-changed event.
					m_fullScope = Convert.ToInt32(m_VoltageBalanceParameter.FullScope);
				}
			}

			// 初始化上限频率
			this.BindCombobox(cbUpperFreqs, usefullChannels[0], 10);
			if (m_VoltageBalanceParameter!=null)
			{
				if (!string.IsNullOrEmpty(m_VoltageBalanceParameter.UpperFrequence))
				{
					cbUpperFreqs.Text=m_VoltageBalanceParameter.UpperFrequence;
				}
			}

			// 初始化抗混滤波
			this.BindCombobox(cbAntiFilter, usefullChannels[0], 14);
			if (m_VoltageBalanceParameter!=null)
			{
				if (!string.IsNullOrEmpty(m_VoltageBalanceParameter.AntiFilter))
				{
					cbAntiFilter.Text=m_VoltageBalanceParameter.AntiFilter;
				}
			}
		}

		/// <summary>
		/// 下载
		/// </summary>
		public override void Download()
		{
			int instrumentId = 0;
			int interfaceId = 0;


			DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentId, out interfaceId);
			List<ShowParamInfo> showParamList = DemarcateEnv.Instance.GetShowParamList(instrumentId, interfaceId, 0);
			// Sampling is stopped before any hardware change, and ForceScopeSample restarts it
			// after SetupHardWare has applied the new values.
			DemarcateEnv.Instance.SysMainController.StopSample(false);
			// 采样频率
			float[] sampleFreqList = this.cbSampleFreq.Tag as float[];
			// This guards against an empty frequency list and against no selection (-1).
			if (sampleFreqList.Length>0 && this.cbSampleFreq.SelectedIndex >= 0)
			{
				float sampleFreq =sampleFreqList[this.cbSampleFreq.SelectedIndex];
				DemarcateEnv.Instance.HardWare.ChangeSampleFreq(sampleFreq);
			}

			// 差模量程
			ModifyParameter(this.cbInputMode, 12, showParamList);

			// 满量程
			ModifyParameter(this.cbFullScope, 90, showParamList);
			
			// 上限频率
			ModifyParameter(this.cbUpperFreqs, 10, showParamList);
						
				// 抗混滤波
			ModifyParameter(this.cbAntiFilter, 14, showParamList);
				

			DemarcateEnv.Instance.HardWare.SetupHardWare(this.SelectedChannel);
			 OnParameterDownloaded(this,EventArgs.Empty);
			DemarcateEnv.Instance.SysMainController.ForceScopeSample();

			if (m_VoltageBalanceParameter == null)
			{
				m_VoltageBalanceParameter = new LowerFreqPrecision.LowerFreqParameter();
			}
			// The frequency is read back from the hardware, not from the combo, so the saved value
			// is what the hardware actually holds.
			m_VoltageBalanceParameter.SampleFrequency = DemarcateEnv.Instance.HardWare.GetSampleFreq();
			m_VoltageBalanceParameter.MeasureType = 0;
			// Combo texts are saved verbatim, because Initialize restores them by assigning Text.
			m_VoltageBalanceParameter.FullScope = cbFullScope.Text;
			m_VoltageBalanceParameter.InputMode = cbInputMode.Text;
			m_VoltageBalanceParameter.UpperFrequence = this.cbUpperFreqs.Text;
			m_VoltageBalanceParameter.AntiFilter = this.cbAntiFilter.Text;
			DecmarcateParameterHelper.ReadParameter(instrumentId, this.DecmarcateItemName);	// 检查是否有Parameter节点并添加
			DecmarcateParameterHelper.SaveParameter(instrumentId, this.DecmarcateItemName, m_VoltageBalanceParameter);
		}

		#endregion

		#region 私有方法

		/// <summary>
		/// 从样板中读取参数
		/// </summary>
		private void ReadParameterFromTemplate()
		{
			int instrumentId;
			int interfaceId;
			DemarcateEnv.Instance.SysMainController.GetDefaultInstrumentInfo(out instrumentId, out interfaceId);
			XmlNode parameterNode = DecmarcateParameterHelper.ReadParameter(instrumentId, DecmarcateItemName);
			// Without a node, the field is left unchanged and the combos keep their hardware
			// defaults.
			if (parameterNode != null)
			{
				m_VoltageBalanceParameter = new LowerFreqPrecision.LowerFreqParameter();
				m_VoltageBalanceParameter.FromXmlNode(parameterNode);
			}
		}

		/// <summary>
		/// Every combo is a DropDownList that shares OnCombox_SelectedIndexChanged, so any
		/// selection change is reported.
		/// </summary>
		private void InitializeComponent()
		{
			this.label2 = new System.Windows.Forms.Label();
			this.cbAntiFilter = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.cbFullScope = new System.Windows.Forms.ComboBox();
			this.cbUpperFreqs = new System.Windows.Forms.ComboBox();
			this.label10 = new System.Windows.Forms.Label();
			this.cbInputMode = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.cbMeasureType = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.cbSampleFreq = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(4, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 12);
			this.label2.TabIndex = 84;
			this.label2.Text = ObdeVio.MultiLanguage.GetText(35465);
			// 
			// cbAntiFilter
			// 
			this.cbAntiFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAntiFilter.FormattingEnabled = true;
			this.cbAntiFilter.Location = new System.Drawing.Point(420, 29);
			this.cbAntiFilter.Name = "cbAntiFilter";
			this.cbAntiFilter.Size = new System.Drawing.Size(91, 20);
			this.cbAntiFilter.TabIndex = 83;
			this.cbAntiFilter.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(346, 32);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(65, 12);
			this.label9.TabIndex = 82;
			this.label9.Text = ObdeVio.MultiLanguage.GetText(35463);
			// 
			// cbFullScope
			// 
			this.cbFullScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFullScope.FormattingEnabled = true;
			this.cbFullScope.Location = new System.Drawing.Point(74, 29);
			this.cbFullScope.Name = "cbFullScope";
			this.cbFullScope.Size = new System.Drawing.Size(91, 20);
			this.cbFullScope.TabIndex = 80;
			this.cbFullScope.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
			// 
			// cbUpperFreqs
			// 
			this.cbUpperFreqs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbUpperFreqs.FormattingEnabled = true;
			this.cbUpperFreqs.Location = new System.Drawing.Point(244, 29);
			this.cbUpperFreqs.Name = "cbUpperFreqs";
			this.cbUpperFreqs.Size = new System.Drawing.Size(91, 20);
			this.cbUpperFreqs.TabIndex = 81;
			this.cbUpperFreqs.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(179, 32);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(65, 12);
			this.label10.TabIndex = 79;
			this.label10.Text = ObdeVio.MultiLanguage.GetText(35466);
			// 
			// cbInputMode
			// 
			this.cbInputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbInputMode.FormattingEnabled = true;
			this.cbInputMode.Location = new System.Drawing.Point(420, 3);
			this.cbInputMode.Name = "cbInputMode";
			this.cbInputMode.Size = new System.Drawing.Size(91, 20);
			this.cbInputMode.TabIndex = 78;
			this.cbInputMode.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(346, 7);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(65, 12);
			this.label4.TabIndex = 77;
			this.label4.Text = ObdeVio.MultiLanguage.GetText(35462);
			// 
			// cbMeasureType
			// 
			this.cbMeasureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMeasureType.FormattingEnabled = true;
			this.cbMeasureType.Location = new System.Drawing.Point(244, 3);
			this.cbMeasureType.Name = "cbMeasureType";
			this.cbMeasureType.Size = new System.Drawing.Size(91, 20);
			this.cbMeasureType.TabIndex = 76;
			this.cbMeasureType.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(179, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(65, 12);
			this.label3.TabIndex = 75;
			this.label3.Text = ObdeVio.MultiLanguage.GetText(35472);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(151, 6);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(17, 12);
			this.label11.TabIndex = 74;
			this.label11.Text = "Hz";
			// 
			// cbSampleFreq
			// 
			this.cbSampleFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSampleFreq.FormattingEnabled = true;
			this.cbSampleFreq.Location = new System.Drawing.Point(74, 3);
			this.cbSampleFreq.Name = "cbSampleFreq";
			this.cbSampleFreq.Size = new System.Drawing.Size(71, 20);
			this.cbSampleFreq.TabIndex = 73;
			this.cbSampleFreq.SelectedIndexChanged += new System.EventHandler(this.OnCombox_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 12);
			this.label1.TabIndex = 72;
			this.label1.Text = ObdeVio.MultiLanguage.GetText(35459);
			// 
			// VoltageBalanceControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cbAntiFilter);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.cbFullScope);
			this.Controls.Add(this.cbUpperFreqs);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.cbInputMode);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cbMeasureType);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.cbSampleFreq);
			this.Controls.Add(this.label1);
			this.Name = "VoltageBalanceControl";
			this.Size = new System.Drawing.Size(517, 55);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		#region 输出参数获取接口
		/// <summary>
		/// 获取输出参数
		/// </summary>
		public override ADemarcateDeviceParameter Parameter
		{
			get
			{
				return m_VoltageBalanceParameter;
			}
		}
		#endregion

		#region Event Hander
		/// <summary>
		/// Release the resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Event Hander

		#endregion

        #region 事件
        public class ScopeChangedEventArgs : EventArgs
        {
            private int m_fullValue;

            public int FullValue
            {
                get { return m_fullValue; }
                set { m_fullValue = value; }
            }

        }

        /// <summary>
        /// A private backing field with explicit accessors means only this class can raise the
        /// event.
        /// </summary>
        private event EventHandler<ScopeChangedEventArgs> m_SelectedScopeChanged;
        /// <summary>
        /// 切换满量程
        /// </summary>
        public event EventHandler<ScopeChangedEventArgs> SelectedScopeChanged
        {
            add
            {
                m_SelectedScopeChanged += value;
            }

            remove
            {
                m_SelectedScopeChanged -= value;
            }
        }
        #endregion

        private void OnCombox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // ParameterChanged fires first for every combo; only cbFullScope also raises the scope
            // event, after it.
            this.OnParameterChanged(this, e);
            // 判断是否变更了满量程
            if (sender.Equals(this.cbFullScope))
            {
                this.OnSelectedFullScopeChanged(sender, e);
            }

        }
	}
}
