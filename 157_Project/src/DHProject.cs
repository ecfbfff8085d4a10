/*
 * Keeps the state of one open project (its runs, path pieces, reback flags and controllers) and
 * raises events on it. Init first hands this project to the multi-run analysis manager, then
 * starts a background STA thread that builds a topmost progress window and runs a WPF dispatcher
 * loop for it. The window's stop request goes to StopComputeEvent, which stops the recompute held
 * in m_ReComputing. SetMainControl passes the main controller on to m_ReCompute, so m_ReCompute
 * must be assigned before it is called. GetProjectLayout reads the layout XML of the active run
 * and returns null whenever a step finds nothing.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.Collections.Generic;
using Common;
using Algorithm;

namespace Project
{
    public partial class DHProject : ILookupSignal, IOnLineQuery,IProject,ICreatePrjGroup,ITrig,IFindSignal
    {
        /// <summary>
        /// Name of the XML node that GetProjectLayout looks up in the layout file.
        /// </summary>
        public const string XML_PROJECTLAYOUT = "ProjectLayOut";
        protected const string PROJECT = "Project";
        protected const string PROJECTNAME = "Name";  
        protected const string RUNPATH = "RunPath";
        /// <summary>
        /// 文件名不允许出现的关键字
        /// </summary>
        private const string FILENAMENOTALLOW = "Scope";   

        #region event                    
        public event EventHandler<EventActiveRunArgs> ActiveRunChanged;
        public event EventHandler<EventPrj> EventRunRemoved;
        public event EventHandler<EventPrj> EventNewRun;
        public event EventHandler<EventPrj> EventOpenRun;
        public event EventHandler<EventPrj> RebackDataEnd;
        public event EventHandler<EventArgs> EventProjectClosing;
        public event EventHandler<EventArgs> EventProjectOpen;
        public event EventHandler<EventArgs> EventProjectNew;
        public event EventHandler<EventPrj> EventRunNoDataRangeStatusChange;
        public event EventHandler<EventArgs> EventStoreRule;
        public event EventHandler<PrepareCalEventArgs> PrepareCalc;
        public event EventHandler<CalEventArgs> EventBeginCalc;
        public event EventHandler<CalEventArgs> EventFinishCalc;
        public event EventHandler<CalSchedule> EventChangeSchedule;
		/// <summary>
		/// 表示重新启动事件
		/// </summary>
        public event EventHandler<EventArgs> ReStartevent;
        public event EventHandler<EventArgs> EventDataChange;
        #endregion

        #region Property      
        /// <summary>
        /// 实验
        /// </summary>
        protected IMainController m_MainController;
        /// <summary>
        /// 联机工作区
        /// </summary>
        public Algorithm.IAnalysisManage m_OnLineAnalysisManage;
        /// <summary>
        /// Run创建
        /// </summary>
        public ICreateManage m_CreateManage;
        /// <summary>
        /// 查询
        /// </summary>
        public IQuery m_Query;
        /// <summary>
        /// 实验结束后就停止工作的传感器
        /// </summary>
        public Sensor m_AfterwardsSensor;
        /// <summary>
        /// 自动切Run控制器
        /// </summary>
        protected AutoNewRunController m_AutoNewRunController;
        /// <summary>
        /// 重算控制器
        /// </summary>
        protected ReCompute m_ReCompute;
		protected List<Run> m_Runs;
        protected string m_ProjectPath;
        protected string m_ProjectName;
        protected string m_ProjectSuffix;
        protected string m_PrjDirectory;
        /// <summary>
        /// 窗口关闭时是否回存
        /// </summary>
        protected bool m_IsRebackData;
        /// <summary>
        /// 是否回存丢失数据
        /// </summary>
        protected bool m_IsRebackLostData;
        protected string m_RebackRunSerial;
        /// <summary>
        /// 是否是直接打开一个Run
        /// </summary>
        protected bool m_IsOpenRun;
        public int m_CanLoadRunCount;//用于相同浓度序列组打开界面，限制打开不加载曲线的Run数量
        private DHShowSchedule m_RecomputeWindow;
        private ReCompute m_ReComputing;
        protected MultiRunAnalysisManage m_MultiRunAnalysisManage;
        //回存的仪器序号
        protected int m_RebackInstrumentIndex;
        //回存的仪器类型
        protected int m_RebackInstrumentType;
        protected int m_RebackInterfaceType;
        private long OneG;
        #endregion

        #region function
        public List<Run> Runs
        {
            get { return m_Runs; }
        }


        public bool IsRebackData
        {
            // True when either reback flag is set; for example, m_IsRebackData false and
            // m_IsRebackLostData true gives true.
            get { return m_IsRebackData || m_IsRebackLostData; }
        }  

        public Analysis MultiRunAnalysis
        {
            get
            {
                // Delegates to the multi-run manager, which Init prepares with this project before
                // any analysis is used.
                return m_MultiRunAnalysisManage.MultiRunAnalysis;
            }
        }

        /// <summary>
        /// 重新启动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_AutoNewRunController_ReStartevent(object sender, EventArgs e)
        {
            // The null check means nothing is raised when there are no subscribers; the event is
            // re-raised with this project as sender instead of the controller.
            if (this.ReStartevent != null)
                this.ReStartevent(this, e);
        }

        /// <summary>
        /// 重置项目工程的路径信息
        /// </summary>
        private void ResetPrjPath()
        {
            // Path fields are reset to empty strings rather than null, so later "" comparisons
            // still work; the direct-open flag is cleared too.
            this.m_ProjectSuffix = "";
            this.m_IsOpenRun = false;
            this.m_ProjectPath = "";
            this.m_ProjectName = "";
            this.m_PrjDirectory = "";
        }

        /// <summary>
        /// 用于判断项目工程是否是直接打开Run的
        /// </summary>
        /// <returns></returns>
        public bool IsDirectOpenRun()
        {
            return this.m_IsOpenRun;
        }

        /// <param name="main"></param>
        public void SetMainControl(IMainController main)
        {
            this.m_MainController = main;

            // Dereferences m_ReCompute, so calling this before m_ReCompute is created throws a
            // NullReferenceException.
            this.m_ReCompute.m_MainController = main;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="analysismultiRun"></param>
        public void Init(AnalysisMultiRun analysismultiRun)
        {
            // Runs on the caller's thread and finishes before the window thread is started.
            m_MultiRunAnalysisManage.Init(this, analysismultiRun);

            // The progress window gets its own thread so it stays responsive while other work
            // runs; STA is required for WPF windows, and a background thread does not keep the
            // process alive on exit.
            Thread thread = new Thread(new ThreadStart(CreateWindow));
            //使得线程具有STA状态
            thread.SetApartmentState(ApartmentState.STA);
            //设置为后台线程
            thread.IsBackground = true;
            //启动线程
            thread.Start();
        }

        /// <summary>
        /// 创建重算窗体
        /// </summary>
        private void CreateWindow()
        {
            CreateComputeWindow();

            // Blocks this thread in the dispatcher loop, which keeps the window created above
            // alive and processing input until the dispatcher shuts down.
            System.Windows.Threading.Dispatcher.Run();
        }

        /// <summary>
        /// 创建重算窗口
        /// </summary>
        private void CreateComputeWindow()
        {
            // The window belongs to the background thread, so code on other threads must go
            // through that window's dispatcher to touch it.
            this.m_RecomputeWindow = CreateShowSchedule();
            this.m_RecomputeWindow.StopComputeEvent += new Action(StopComputeEvent);
        }

        /// <summary>
        /// 创建进度界面
        /// </summary>
        /// <returns></returns>
        private DHShowSchedule CreateShowSchedule()
        {
            DHShowSchedule window = new DHShowSchedule();
            // Keeps the progress window above other windows whenever it is shown.
            window.Topmost = true;

            return window;
        }

        /// <summary>
        /// 停止重算事件
        /// </summary>
        private void StopComputeEvent()
        {
            // This handler runs on the window's thread; the null check turns a stop request with
            // no recompute underway into a no-op.
            if (m_ReComputing != null)
            {
                this.m_ReComputing.Stop();
            }
        }

        /// <summary>
        /// 获取项目工程布局
        /// </summary>
        /// <returns></returns>
        public XmlNode GetProjectLayout()
        {
            if (!IsOpenProject())
            {
                return null;
            }
            // An empty path means the active run has no layout file, so no layout node is
            // returned.
            string layOutPath = GetProjectLayoutFilePath(GetActiveRun());
            if ("" == layOutPath)
            {
                return null;
            }
            // Loads the file at layOutPath and looks for the node named by XML_PROJECTLAYOUT; a
            // null result is passed back to the caller as null.
            XmlNode node = ObdeVio.Utility.GetXmlNode(layOutPath, XML_PROJECTLAYOUT);
            if (null == node)
            {
                return null;
            }
            return node;
        }
#endregion
    }
}
