/*
 * Holds the header data for a calibration report (the instrument under test, the standard
 * instrument, ambient conditions, date and three signers) and writes it into an Excel export as a
 * fixed block of rows. Both InstrumentInfo objects are owned through Target and Source, which keep
 * this object subscribed to their PropertyChanged events, so a view bound to a ReportComment also
 * hears edits made inside either instrument. SaveExcel reads the current field values directly and
 * advances the caller's row cursor past everything it writes.
 */
using System;

namespace DORVAREN.Demarcate
{
	/// <summary>
	/// 描述报告注释项
	/// </summary>
	public sealed class ReportComment : System.ComponentModel.INotifyPropertyChanged
	{public string DataFolder{
			 // Printed in the last report row only when DemarcateEnv.IsInnerVersion is set;
			 // changing it raises no PropertyChanged.
			 get{return this._dataFolder;}
			 set{this._dataFolder=value;}
		 }
	#region 成员变量
	/// <summary>
		/// 被检器具信息
		/// </summary>
		private InstrumentInfo m_Target = new InstrumentInfo();
		/// <summary>
		/// 标准器具信息
		/// </summary>
		private InstrumentInfo m_Source = new InstrumentInfo();
	/// <summary>
		/// 温度
		/// </summary>
		private string m_temperature = Convert.ToString(0);
	/// <summary>
		/// 湿度
		/// </summary>
		private string m_humidity = Convert.ToString(0);
	/// <summary>
		/// 报告日期
		/// </summary>
		private string m_ReportDate = System.DateTime.Today.ToString("yyyy-MM-dd");
	/// <summary>
		/// 操作员
		/// </summary>
		private string m_Operator = string.Empty;
	/// <summary>
		/// 检定员
		/// </summary>
		private string m_assessor = string.Empty;
	/// <summary>
		/// 审核员
		/// </summary>
		private string m_ratifier = string.Empty;
	/// <summary>
	/// 目标器具精度单位
	/// </summary>
		private string m_targetPrecisionUnit = string.Empty;
	private string _dataFolder=string.Empty;

	#endregion
	/// <summary>
	/// Field initializers have already created both instruments, so both null checks pass and both
	/// are hooked to the relay handler.
	/// </summary>
	public ReportComment()
	{
		if (m_Source != null)
		{
			m_Source.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnInstrumentPropertyChanged);
		}
		if (m_Target != null)
		{
			m_Target.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnInstrumentPropertyChanged);
		}
	}
	#region ISortedListItem增加
	/// <summary>
		/// 保存Excel
		/// </summary>
		/// <param name="excelFile"></param>
		/// <param name="sheetName"></param>
		/// <param name="nRowIndex"></param>
		/// <param name="maxColumnCount"></param>
		public void SaveExcel(DemarcateExport excelFile,string sheetName,ref int nRowIndex,int maxColumnCount)
		{
			//添加被检器具与标准器具

			excelFile.AddMergeCellValue(nRowIndex,1,nRowIndex,2,ObdeVio.MultiLanguage.GetText(35412)+m_Target.Model);
			// Each row is four merged cells over columns 1-2, 3-4, 5-6 and 7-10: under-test item,
			// ambient condition, signer, standard item. Temperature is stored as text and printed
			// with a ℃ suffix.
			excelFile.AddMergeCellValue(nRowIndex,3,nRowIndex,4,ObdeVio.MultiLanguage.GetText(35414)+m_temperature.ToString() + " ℃");
			excelFile.AddMergeCellValue(nRowIndex,5,nRowIndex,6,ObdeVio.MultiLanguage.GetText(35415)+m_Operator);
			excelFile.AddMergeCellValue(nRowIndex,7,nRowIndex,10,ObdeVio.MultiLanguage.GetText(35413)+m_Source.Model);
			nRowIndex = nRowIndex + 1;

			excelFile.AddMergeCellValue(nRowIndex,1,nRowIndex,2,ObdeVio.MultiLanguage.GetText(35416)+m_Target.Code);
			excelFile.AddMergeCellValue(nRowIndex,3,nRowIndex,4,ObdeVio.MultiLanguage.GetText(35418)+m_humidity.ToString()+ "%");
			excelFile.AddMergeCellValue(nRowIndex,5,nRowIndex,6,ObdeVio.MultiLanguage.GetText(35419)+m_assessor);
			//增加对多台标准器时的编号显示
			string sourceCode = m_Source.Code;
			// The standard may be up to three devices; non-empty extra codes are appended with
			// commas, e.g. Code "S1", Code1 "S2" and an empty Code2 give "S1,S2".
			if (!string.IsNullOrEmpty(m_Source.Code1))
				sourceCode += "," + m_Source.Code1;
			if (!string.IsNullOrEmpty(m_Source.Code2))
				sourceCode += "," + m_Source.Code2;
			excelFile.AddMergeCellValue(
				nRowIndex,
				7,
				nRowIndex,
				10,
				ObdeVio.MultiLanguage.GetText(35417) + sourceCode);
			nRowIndex = nRowIndex + 1;
			// Target precision takes its unit from TargetPrecisionUnit, while the standard's
			// precision on the same row is always suffixed with %.
			excelFile.AddMergeCellValue(nRowIndex,1,nRowIndex,2,ObdeVio.MultiLanguage.GetText(35420)+m_Target.Precision.ToString()+m_targetPrecisionUnit);			
			excelFile.AddMergeCellValue(nRowIndex,3,nRowIndex,4,ObdeVio.MultiLanguage.GetText(35422)+m_ReportDate);
			excelFile.AddMergeCellValue(nRowIndex,5,nRowIndex,6,ObdeVio.MultiLanguage.GetText(35423)+m_ratifier);
			excelFile.AddMergeCellValue(nRowIndex,7,nRowIndex,10,ObdeVio.MultiLanguage.GetText(35421)+m_Source.Precision.ToString()+ "%");
			
			// Borders the three info rows just written: nRowIndex still points at the third, so
			// nRowIndex-2 is the first.
			excelFile.SetCellBorder(nRowIndex-2,1,nRowIndex,maxColumnCount,false);
			nRowIndex = nRowIndex + 1;
			
			// An empty merged row across the full width separates this block from whatever the
			// caller writes next.
			excelFile.AddMergeCellValue(nRowIndex,1,nRowIndex,maxColumnCount,"");
			excelFile.SetFontStyle(2,1,OfficeReport.Excel.HorizontalAlignment.Left,OfficeReport.Excel.VerAlignment.Center,nRowIndex,maxColumnCount,System.Drawing.Color.Black.ToArgb(),10,"",false,true);
			// Starting at row 5, rows 5-7 hold the info, row 8 is the separator and nRowIndex is 9
			// here; the caller gets back 9, or 10 when the inner-version row is added, i.e. the
			// next free row.
			nRowIndex = nRowIndex + 1;

			//内部版本
			if(DemarcateEnv.IsInnerVersion)
			{
				excelFile.AddMergeCellValue(nRowIndex,1,nRowIndex,maxColumnCount,ObdeVio.MultiLanguage.GetText(35424)+this._dataFolder);
				nRowIndex = nRowIndex+1;
			}
		}

		#endregion
	#region 公共属性
		/// <summary>
		/// 被检器具信息
		/// </summary>
		public InstrumentInfo Target
		{
			get { return m_Target; }
			// Unhooks the outgoing instrument before replacing it so its later edits are no longer
			// relayed; null is accepted and leaves nothing subscribed.
			set 
			{
				if (m_Target != null)//存储已经存在的器具信息。			
				{
					m_Target.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnInstrumentPropertyChanged);
				}
				m_Target = value; 
				if (m_Target != null)//存储已经存在的器具信息。			
				{
					m_Target.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnInstrumentPropertyChanged);
				}
			}
		}
		/// <summary>
		/// 标准器具信息
		/// </summary>
		public InstrumentInfo Source
		{
			get { return m_Source; }
			// Same swap rule as Target: unhook the old instrument, store, hook the new one.
			set 
			{
				if (m_Source != null)//存储已经存在的器具信息。			
				{
					m_Source.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnInstrumentPropertyChanged);
				}
				m_Source = value;
				if (m_Source != null)//存储已经存在的器具信息。			
				{
					m_Source.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnInstrumentPropertyChanged);
				}			
			}
		}
		/// <summary>
		/// 温度
		/// </summary>
		public string Temperature
		{
			get{return m_temperature;}
			set 
			{
				m_temperature = value;
				OnPropertyChanged("Temperature"); //通知界面数据已经修改
			}
		}
		/// <summary>
		/// 湿度
		/// </summary>
		public string Humidity
		{
			get{return m_humidity;}
			set 
			{
				m_humidity = value;
				OnPropertyChanged("Humidity"); //通知界面数据已经修改
			}
		}
		/// <summary>
		/// 报告日期
		/// </summary>
		public string ReportDate
		{
			get{return m_ReportDate;}
			set 
			{
				m_ReportDate = value;
				OnPropertyChanged("ReportDate"); //通知界面数据已经修改
			}
		}
		/// <summary>
		/// 操作员
		/// </summary>
		public string Operator
		{
			get{return m_Operator;}
			set 
			{
				m_Operator = value;
				OnPropertyChanged("Operator"); //通知界面数据已经修改
			}
		}
		/// <summary>
		/// 检定员
		/// </summary>
		public string Assessor
		{
			get{return m_assessor;}
			// Assessor, Ratifier and TargetPrecisionUnit raise no PropertyChanged when set, so
			// bound views are not notified of changes to them.
			set 
			{
				m_assessor = value;
			}
		}
		/// <summary>
		/// 审核员
		/// </summary>
		public string Ratifier
		{
			get{return m_ratifier;}
			set 
			{
				m_ratifier = value;
			}
		}
		/// <summary>
		/// 测试对象恒电平误差单位(主频率响应设置为分贝，而采样频率设置对于百分比)
		/// </summary>
		public string TargetPrecisionUnit
		{
			get{return m_targetPrecisionUnit;}
			set 
			{
				m_targetPrecisionUnit = value;
			}
		}
	#endregion
		#region 接口实现
		#region INotifyPropertyChanged Members

		/// <summary>
		/// 属性改变处理事件
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		#endregion
		#region 事件处理
		/// <summary>
		/// 通知数据项被改变
		/// </summary>
		/// <param name="propertyName">改变的属性名</param>
		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{					
				//数据有效
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// 器具属性改变通知处理
		/// </summary>
		/// <param name="sender">事件发送者</param>
		/// <param name="e">事件参数</param>
		private void OnInstrumentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Forwards an instrument's change as is, keeping the InstrumentInfo as sender; a
			// listener must check sender to tell a Target.Code change from a Source.Code change,
			// since both arrive with the same property name.
			if (this.PropertyChanged != null)
			{					
				//数据有效
				PropertyChanged(sender, e);
			}
		}
		#endregion

		#endregion
	}
}
