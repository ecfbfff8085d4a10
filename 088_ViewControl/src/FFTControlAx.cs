/*
 * Hosts a spectrum chart inside a COM-visible control. On load it creates a chart bound to the
 * control's own window handle and hands it, with the XML data, to an FFTControl configured for
 * document embedding, which also gets a save-layout menu handler. Paint and resize then forward to
 * that chart. FFTChatParam groups the computation objects and result arrays for one spectrum line.
 */
using System;
using System.Windows.Forms;
using System.IO;

using System.Drawing;

using Display;
using Algorithm;
using DisplayCommon;
using AnalysisInterface;


namespace ViewControl
{
    /// <summary>
    ///  频谱图表控件，依赖Display::DisplayFacade
    /// </summary>
	[  
		  System.Runtime.InteropServices.Guid("2C483EEF-0F18-419A-8CCC-8CF44441F075"),
		  System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)
	]

public partial class FFTControlAx: AxCtrl   
	{
   
        private Display.Chat chat; // 主界面下图表容器

		public FFTControlAx()
		{
			InitializeComponent();
		}
 
		/// <summary>
		/// chat is only created in AxCtrl_Load, so painting before a successful load draws nothing.
		/// </summary>
		protected override void AxCtrl_Paint(System.Object sender, System.Windows.Forms.PaintEventArgs e) 
		{ 
			
			if (chat != null)
			{
				chat.DrawAllLine(e.Graphics);
			}
			
		}

		protected override void OnResize(System.EventArgs e)
		{  
			base.OnResize(e);

			// 图表对应布局调整
			if (chat != null)
			{
				// Command 0 passes the new client rectangle so the chart's layout follows the
				// control size; the null check covers resizes before load.
				ExtFun.SendCmd(chat, 0, this.ClientRectangle, null);
			}
		}

		protected override void AxCtrl_Load(System.Object sender, System.EventArgs e)
		{
			// With no XmlData the chart is never created, leaving paint, resize and save-layout
			// without a chart.
			if (string.IsNullOrEmpty(base.XmlData))
			{
				return;
			}

			string layoutXmldata = "";
			// Only big-data mode supplies a layout file path under the DHWordData folder;
			// otherwise an empty string is passed.
			if (this.IsBigData)
			{
				string wordFilepath = AxUtil.GetPath();
				string wordxmlPath = Path.Combine(wordFilepath, "DHWordData");
				layoutXmldata = Path.Combine(wordxmlPath, this.DataFileName);
			}

			FFTControl axFFTResult = new FFTControl();

			Display.DisplayFacade displayFacade = new Display.DisplayFacade();
			
			chat = displayFacade.CreateCommonChat(this.Handle, this.ClientRectangle); 

			axFFTResult.Parent = this;
			axFFTResult.SetupForWord(this.Width, this.Height, base.XmlData, "FFT", chat, layoutXmldata, this.IsBigData, null, 2200);

			axFFTResult.AddMenuOfSaveLayout(new System.EventHandler(SaveLayout_Click));
		}

		private void SaveLayout_Click(object sender, System.EventArgs e)
		{ 
			// The saved layout replaces XmlData; the third argument is the inverse of IsBigData.
			this.XmlData = BaseControl.SaveLayout(base.XmlData, chat, !this.IsBigData);

		}
		
	}

	internal class FFTChatParam
	{
	

		public bool Calculated = false;
		// 信号对象
		public Signal m_Signal = null;
		// 细化谱平均计算对象
		public OverlapBlockData m_AverageWrap = null;
		// 细化谱计算的中间量
		public ProcessData m_ProcessData = null;
		// 平均计算对象
		public ComplexAverage m_average = null;
		// 快速傅里叶变换对象
		public FFT Spectrum = null;
		// 窗函数对象
		public AddWindow m_AddWindow = null;
		// 数据缓存对象
		public DataBuffer m_DataBuffer = null;
		// 实时返回给服务的数据
		public CalInfo m_CalInfo = null;
		// 存储细化谱计算结果的起始点
		public int nCalResultBlockIndex = 0;
		/// <summary>
		/// Both result arrays start null.
		/// </summary>
		public float[] lstResultData = null;
		public float[] lstXData = null;

		public FFTChatParam()
		{
			// 每条谱线各自的加窗、FFT、平均、重叠分块与结果缓存对象(InitFFTChatParam设置其参数)
			m_AverageWrap = new OverlapBlockData();
			m_ProcessData = new ProcessData();
			m_average = new ComplexAverage();
			Spectrum = new FFT();
			m_AddWindow = new AddWindow();
			m_DataBuffer = new DataBuffer(DataBuffer.BLOCK_DATA);
		}

	}
}
