namespace DORVAREN.Demarcate
{
	/// <summary>
	/// 描述器具信息
	/// </summary>
	public sealed class InstrumentInfo : System.ComponentModel.INotifyPropertyChanged
	{
		#region 成员变量
		/// <summary>
		/// 器具编号
		/// </summary> 
		string m_code = string.Empty;
      /// <summary>
      /// 增加1\2两个编号
      /// </summary>
      string m_code1 = string.Empty;
      /// <summary>
      /// Code1 and Code2 default to empty. The report appends them only when they are non-empty, so
      /// leaving them empty means a single standard.
      /// </summary>
      string m_code2 = string.Empty;
		/// <summary>
		/// 器具型号
		/// </summary>	
		string m_model = string.Empty;
		/// <summary>
		/// 器具准确度
		/// </summary>
		private string m_strPrecision = "1.0";
        /// <summary>
        /// 器具绝对误差
        /// </summary>
        private string m_absStrPrecision = "1.0";
		#endregion	
		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		public InstrumentInfo()
		{
		}
		#endregion
		#region 公共属性
		/// <summary>
		/// 器具型号
		/// </summary>
		public string Model
		{
			get{return m_model;}
			set 
			{
				m_model = value;
				OnPropertyChanged("Model"); //通知界面数据已经修改
			}
		}
		/// <summary>
		/// 器具编号
		/// </summary>
		public string Code
		{
			get{return m_code;}
			set 
			{
				m_code = value;
				OnPropertyChanged("Code"); //通知界面数据已经修改
			}
		}
        /// <summary>
        /// 标准编号1
        /// </summary>
        public string Code1
        {
            get { return m_code1; }
            set
            {
                m_code1 = value;
                OnPropertyChanged("Code1"); //通知界面数据已经修改
            }
        }
        /// <summary>
        /// 标准编号2
        /// </summary>
        public string Code2
        {
            get { return m_code2; }
            set
            {
                m_code2 = value;
                OnPropertyChanged("Code2"); //通知界面数据已经修改
            }
        }
		/// <summary>
		/// 器具精度
		/// </summary>
		public string Precision
		{
			get{return m_strPrecision;}
			set 
			{
				// Precision and AbsPrecision notify only on a real change. Model, Code, Code1 and
				// Code2 notify on every set, even when the value is the same.
				if(value != m_strPrecision)
				{
					m_strPrecision = value;
					OnPropertyChanged("Precision");					//通知界面数据已经修改
				}
			}
		}
        /// <summary>
        /// 器具绝对误差
        /// </summary>
        public string AbsPrecision
        {
            get { return m_absStrPrecision; }
            set
            {
                if (value != m_absStrPrecision)
                {
                    m_absStrPrecision = value;
                    OnPropertyChanged("AbsPrecision");					//通知界面数据已经修改
                }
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
			// No notification is raised while nothing is subscribed. A ReportComment subscribes
			// here to forward these changes.
			if (PropertyChanged!=null)
			{
				//数据有效
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		#endregion
	}
}
