/*
 * Shows a set of signals as a text table. Each added signal becomes a model object in
 * m_lstSignalModel. On every paint, PrepareDrawInfo refreshes the models' data and rebuilds
 * m_lstRow, which BaseDraw then draws. Commands from ReceiveOperateID, signal events and the host
 * control's input callbacks add or remove models, or change the shared settings in m_TableParam;
 * the setters push those settings into each matching model before asking for a repaint. Only
 * compatible signals share the table, and an incompatible one clears the others first. In Word
 * mode the rows are not rebuilt from models but loaded from saved layout XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;

using System.Xml;
using Common;
using ObdeVio;
using Display;
using Algorithm;
using System.Windows.Forms;

namespace ViewControl
{
    /// <summary>
    /// Chat subclass that owns the models and the built rows. The host control in m_Parent is used
    /// as a TableControl for preview and reset calls and as a CommonControl for the chart
    /// rectangle; it paints through DrawAllLine and forwards mouse and key input.
    /// </summary>
    class TableChat : Chat
    {
        /// <summary>
        /// Upper bound on the number of models. When the list already holds this many,
        /// AddController removes the model at index 0 before adding, so the count never goes past
        /// it.
        /// </summary>
        const int MaxChannelCount = 2048;

        /// <summary>
        /// Element name for the saved rows. SaveWordLayOut writes it and LoadWordLayOut reads it
        /// back, so both depend on this one value.
        /// </summary>
        public const string XML_TABLEDATA = "TableData";
        Color DefaultContentColor = Color.Black;
        /// <summary>
        /// Ceiling checked by SetRowCount. Operate ID 506 can replace it; lowering it does not
        /// shrink a row count already stored.
        /// </summary>
        int MaxRowCount = 1000;
        /// <summary>
        /// Set by Init. IsBalance treats a missing controller as balanced, and CloseChat uses it to
        /// unsubscribe from zero-value changes.
        /// </summary>
        IMainController m_MainController;

        BaseDraw m_BaseDraw = null;

        /// <summary>
        /// One model per displayed signal, in insertion order, which is also the column order. The
        /// model at index 0 decides compatibility in AddController and the layout chosen by
        /// GetModelType.
        /// </summary>
        List<BaseModel> m_lstSignalModel = new List<BaseModel>();
        /// <summary>
        /// Rows from the last build, or from a Word layout load. DrawAllLine draws them, GetContent
        /// hands them out and SaveWordLayOut writes them.
        /// </summary>
        List<TableRow> m_lstRow = new List<TableRow>();

        /// <summary>
        /// Shared settings: new models receive them at creation and the setters push them to
        /// existing ones. They are saved and loaded under the TableParam element.
        /// </summary>
        TableParam m_TableParam = new TableParam();
        DrawParam m_DrawParam = new DrawParam();

        /// <summary>
        /// True when hosted for a Word report. Rows then come only from LoadWordLayOut and are
        /// never rebuilt from models in DrawAllLine.
        /// </summary>
        bool m_IsForWord = false;

        /// <summary>
        /// Groups of stat signal types. Two stat signals may share the table only when
        /// IsSameTypeStatSignal finds their types in exactly one group; operate ID 507 appends more
        /// groups.
        /// </summary>
        List<List<int>> m_lstStatSignalType = new List<List<int>>();

        /// <summary>
        /// Started on a mouse press over a BaseDraw button. If it ticks before release, clicking
        /// hands over to m_MouseSequenceClick, which keeps repeating.
        /// </summary>
        System.Windows.Forms.Timer m_AnalysisMouseIsStartTimer = null;
        SequenceClickControl m_MouseSequenceClick = null;

        /// <summary>
        /// Keyboard counterpart of the mouse hold timer, started by KeyDown and stopped by KeyUp.
        /// </summary>
        System.Windows.Forms.Timer m_KeyBoardIsStartTimer = null;
        SequenceClickControl m_KeyBoardSequenceClick = null;

        /// <summary>
        /// The timers and sequence controls made here live as long as the chat; CloseChat stops and
        /// disposes them.
        /// </summary>
        public TableChat(bool isForWord = false)
        {
            // The single-value mode is forced on when the hardware config sets IsLANLAFENReport to 1.
            // This is read once, at construction.
            if (ISSANYReport() == true)
            {
                m_TableParam.m_IsSingleValue = true;

            }

            // The timers exist before BaseDraw does; their handlers only reach m_BaseDraw when
            // they tick, which needs a later press.
            InitMouseAnalysisTimer();
            InitKeyBoardAnalysisTimer();
            m_BaseDraw = new BaseDraw();

            InitMouseSequenceClickControl();
            InitKeyBoardSequenceClickControl();

            m_IsForWord = isForWord;

            InitStatSignalType();
        }

        /// <summary>
        /// The config is read anew on each call, with 0 passed as the default; only a value of
        /// exactly 1 turns single-value mode on.
        /// </summary>
        private bool ISSANYReport()
        {
            ObdeVio.CommonIniFile m_CommonIniFile = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            int iType = m_CommonIniFile.ReadInt("SystemParameter", "IsLANLAFENReport", 0);
            return (iType == 1);
        }

        /// <summary>
        /// Seeds the single built-in group, so stat signals whose types both lie in these five
        /// values can share the table.
        /// </summary>
        private void InitStatSignalType()
        {
            List<int> lstType = null;
            lstType = new List<int>();
            lstType.Add(165);
            lstType.Add(166);
            lstType.Add(167);
            lstType.Add(193);
            lstType.Add(202);
            m_lstStatSignalType.Add(lstType);
        }

        #region 数据访问    

        /// <summary>
        /// Only a live chat (m_isAnalysisChat false) subscribes to zero-value changes; analysis
        /// chats get balance from the active run in IsBalance.
        /// </summary>
        public void Init(IMainController main)
        {
            m_MainController = main;

            if (m_isAnalysisChat == false)
            {
                main.GetHardWareCtrl().ZeroValueChange += new EventHandler<EventArgs>(TableChat_ZeroValueChange);
            }
        }

        /// <summary>
        /// Recomputes the balance flag of each model that passes the TimeSerialModel type test,
        /// then queues a repaint.
        /// </summary>
        void TableChat_ZeroValueChange(object sender, EventArgs e)
        {
            List<BaseModel> lstSignal = GetBaseModel<TimeSerialModel>();
            for (int i = 0; i < lstSignal.Count; i++)
            {
                TimeSerialModel serialModel = lstSignal[i] as TimeSerialModel;

                serialModel.SetBalance(IsBalance(serialModel.GetSignal()));
            }

            RefreshControl();
        }

        /// <summary>
        /// Returns false only for a type-1 signal whose instrument supports balance display and
        /// whose channel is reported unbalanced. Every other case counts as balanced: null signal,
        /// another type, no controller, unsupported instrument, or no active run.
        /// </summary>
        private bool IsBalance(Signal signal)
        {
            if (signal == null)
            {
                return true;
            }
            if (signal.GetSignalType() != 1)
            {
                return true;
            }

            if (m_MainController == null)
            {
                return true;
            }
            IProject project = m_MainController.GetIProject();

            if (project.IsSupportBalanceReresultDisplay(signal.GetInstrumentType()) == false)
            {
                return true;
            }

            // Analysis chats ask the active run and live chats ask the project; both look the
            // channel up by machine IP, channel group ID and channel ID.
            if (m_isAnalysisChat == true)
            {
                IRun run = project.GetActiveIRun();
                if (run == null)
                {
                    return true;
                }

                return run.IsChnBalance(signal.GetMachineIP(), signal.GetChannelGroupID(), signal.GetChannelID());
            }
            else
            {
               return project.IsOnlineChnBalance(signal.GetMachineIP(), signal.GetChannelGroupID(), signal.GetChannelID());
            }
        }

        /// <summary>
        /// Dispatches numeric operate IDs. Cases 0, 3, 4, 5, 119, 7 and 170 return true when
        /// handled; 503 to 507 apply their value and return false; unknown IDs do nothing.
        /// </summary>
        public override bool ReceiveOperateID(Command cmd)
        {
            bool bRet = false;

            switch (cmd.m_OperateID)
            {
                // ID 0 signals a resize. BaseDraw is told the size changed before the repaint is
                // queued.
                case 0:
                    {
                        m_BaseDraw.ControlSizeChanged();
                        RefreshControl();
                        bRet = true;
                    }
                    break;
                case 3:
                    {
                        // ID 3 adds one signal. wParam is the Signal and lParam its run serial; if
                        // either has the wrong type, nothing happens and the result stays false.
                        if (cmd.m_wParam is Signal && cmd.m_lParam is string)
                        {
                            bRet = true;
                            AddController(cmd.m_wParam as Signal, cmd.m_lParam as string);

                            // RefreshControl only marks the parent for repainting, so the rows are
                            // built here, right after the change. ResetParam then calls ResetParam
                            // on the parent TableControl.
                            RefreshControl();
                            PrepareDrawInfo();
                            ResetParam();
                        }
                    }
                    break;
                case 4:
                    {
                        // ID 4 removes the model holding the given signal. A signal not in the
                        // table changes nothing, but the refresh steps still run.
                        if (cmd.m_wParam is Signal)
                        {
                            bRet = true;
                            Signal signal = cmd.m_wParam as Signal;
                            RemoveController(signal);

                            RefreshControl();
                            PrepareDrawInfo();
                            ResetParam();
                        }
                    }
                    break;
                case 5:
                case 119:
                    {
                        bRet = true;
                        SetPreviewInfo();
                    }
                    break;
                // ID 7 adds or removes many signals at once. wParam maps each Signal to its run
                // serial, and lParam is true to add or false to remove. Each add runs the
                // compatibility check, so a later key can clear models added from earlier keys.
                case 7:
                    {
                        bRet = true;
                        bool isAdd = (bool)cmd.m_lParam;
                        Dictionary<Signal, string> dicSignal = cmd.m_wParam as Dictionary<Signal, string>;
                        List<Signal> lstSignal = dicSignal.Keys.ToList();

                        if (isAdd == true)
                        {
                            foreach (var item in lstSignal)
                            {
                                AddController(item, dicSignal[item]);
                            }
                        }
                        else
                        {
                            foreach (var item in lstSignal)
                            {
                                RemoveController(item);
                            }
                        }

                        RefreshControl();
                        PrepareDrawInfo();
                        ResetParam();
                    }
                    break;
                // ID 170 drops every model. The next paint outside Word mode rebuilds an empty row
                // list and draws nothing.
                case 170:
                    {
                        bRet = true;
                        RemoveAllController();
                        RefreshControl();
                        ResetParam();
                    }
                    break;
                // IDs 503 to 507 cast wParam directly, so the payload must be a bool, an int or a
                // List<int> as each case expects.
                case 503:
                    SetIsValrolorCFileSignal((bool)cmd.m_wParam);
                    break;
                case 504:
                    SetIsRelative((bool)cmd.m_wParam);
                    break;
                case 505:
                    SetRowCount((int)cmd.m_wParam);
                    break;
                // ID 506 only changes the ceiling used by later SetRowCount calls.
                case 506:
                    MaxRowCount = (int)cmd.m_wParam;
                    break;
                // ID 507 appends another group of stat types that may share the table.
                case 507:
                    m_lstStatSignalType.Add((List<int>)cmd.m_wParam);
                    break;
                default:
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// ID 3 answers true. ID 0 returns the signal info of every model in column order. Any
        /// other ID returns false and leaves wParam untouched.
        /// </summary>
        public override bool Query(QueryCommand querycmd)
        {
            bool bRet = false;

            switch (querycmd.m_OperateID)
            {
                case 3:
                    {
                        bRet = true;
                        querycmd.m_wParam = true;
                    }
                    break;
                case 0:
                    bRet = true;

                    querycmd.m_wParam = (from s in m_lstSignalModel select s.GetSignalInfo()).ToList();

                    break;

            }

            return bRet;
        }
        #endregion

        #region 图形绘制
        /// <summary>
        /// Invalidate only marks the parent for repainting; without a parent nothing happens.
        /// </summary>
        private void RefreshControl()
        {
            if (m_Parent != null)
            {
                m_Parent.Invalidate();
            }
        }

        /// <summary>
        /// Runs the invalidate on the parent's UI thread through Invoke, which blocks the calling
        /// thread until it has run.
        /// </summary>
        public override void RefreshChat()
        {
            if (m_Parent != null)
            {
                m_Parent.Invoke(new Action(() =>
                {
                    RefreshControl();
                }));
            }
        }

        /// <summary>
        /// Clears to the panel colour and rebuilds the rows unless in Word mode. It returns before
        /// drawing when there are no rows. The drawing size comes from the chart rectangle of the
        /// parent, which must be a CommonControl. BaseDraw receives the negated single-value flag
        /// as its second-to-last argument.
        /// </summary>
        public override void DrawAllLine(Graphics graph)
        {            
            graph.Clear(m_CurrentStyle.ClrChartPanel);

            if (m_IsForWord == false)
            {
                PrepareDrawInfo();
            }

            List<TableRow> rows = m_lstRow;
            if (rows == null)
            {                
                return;
            }
            if (rows.Count() == 0)
            {
                return;
            }


            float width;
            float height;

            Rectangle rect = (m_Parent as CommonControl).GetChartRect();

            width = rect.Width;
            height = rect.Height;

            m_BaseDraw.Draw(graph, rows, m_DrawParam, m_TableParam.m_InitMinWidth, m_IsForWord, !m_TableParam.m_IsSingleValue, width, height);
        }

        /// <summary>
        /// Order matters. The draw parameters come first because GetSingleValueTableData measures
        /// text with m_DrawParam's font, and each model refreshes its data before rows are built
        /// from it.
        /// </summary>
        void PrepareDrawInfo()
        {
            FillDrawParam();

            GetNewData();

            GetTableData();
        }

        /// <summary>
        /// Stops and disposes the repeat timers, then removes every model (unregistering its signal
        /// events and disposing it), disposes BaseDraw, and finally unsubscribes from zero-value
        /// changes.
        /// </summary>
        public override void CloseChat()
        {
            base.CloseChat();

            DisposeMouseTimer();
            DisposeKeyBoardTimer();

            RemoveAllController();

            if (m_BaseDraw != null)
            {
                m_BaseDraw.Dispose();
            }

            m_MainController.GetHardWareCtrl().ZeroValueChange -= new EventHandler<EventArgs>(TableChat_ZeroValueChange);
        }

        private void ResetParam()
        {
            if (m_Parent != null)
            {
                (m_Parent as TableControl).ResetParam();
            }
        }

        /// <summary>
        /// Reads preview info from the parent TableControl. It is null without a parent, and that
        /// null is what new models and SetPreviewInfo then receive.
        /// </summary>
        private PreviewInfo GetPreviewInfo()
        {
            PreviewInfo pvInfo;
            if (m_Parent != null)
            {
                pvInfo = (m_Parent as TableControl).GetPreviewInfo();
            }
            else
            {
                pvInfo = null;
            }

            return pvInfo;
        }

        /// <summary>
        /// Returns the live row list, not a copy. The next build replaces the reference through
        /// SetContent, so a caller keeps the older rows.
        /// </summary>
        public List<TableRow> GetContent()
        {
            return m_lstRow;
        }

        /// <summary>
        /// Filters models by runtime type T and keeps their order; subclasses of T match too.
        /// </summary>
        private List<BaseModel> GetBaseModel<T>()
        {
            List<BaseModel> lstRet = new List<BaseModel>();

            foreach (var item in m_lstSignalModel)
            {
                if (item is T)
                {
                    lstRet.Add(item);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Checks only the first model. A type-40 signal there is returned, and anything else, or
        /// an empty table, yields null.
        /// </summary>
        public Signal GetBodeSignal()
        {
            if (m_lstSignalModel.Count != 0)
            {
                Signal signal = m_lstSignalModel[0].GetSignal();
                if (signal.GetSignalType() == 40)
                {
                    return signal;
                }
            }

            return null;
        }

        public float GetInitMinWidth()
        {
            return m_TableParam.m_InitMinWidth;
        }

        /// <summary>
        /// Stores the width floor and clears BaseDraw's last-width flag before the repaint.
        /// GetSingleValueTableData also uses this value as the minimum column width.
        /// </summary>
        public void SetInitMinWidth(float minWidth)
        {
            m_TableParam.m_InitMinWidth = minWidth;

            m_BaseDraw.SetIsCanUseLastWidth(false);
            RefreshControl();
        }

        public int GetDigitalCount()
        {
            return m_TableParam.m_DigitalCount;
        }

        /// <summary>
        /// Stores the digit count and pushes it to every model, since each model formats its own
        /// values. The last-width flag is then cleared, because cell text lengths change.
        /// </summary>
        public void SetDigitalCount(int digitalCount)
        {
            m_TableParam.m_DigitalCount = digitalCount;
            foreach (var item in m_lstSignalModel)
            {
                item.SetDigitalCount(digitalCount);
            }

            m_BaseDraw.SetIsCanUseLastWidth(false);

            RefreshControl();
        }

        public bool GetIsRelative()
        {
            return m_TableParam.m_IsRelative;
        }

        /// <summary>
        /// Only ListData models take the relative setting. Bode, tunnel and strength-map models are
        /// created without it.
        /// </summary>
        public void SetIsRelative(bool isRelative)
        {
            m_TableParam.m_IsRelative = isRelative;

            foreach (var item in m_lstSignalModel)
            {
                if (item is ListData)
                {
                    (item as ListData).SetIsRelative(isRelative);
                }
            }

            m_BaseDraw.SetIsCanUseLastWidth(false);

            RefreshControl();
        }

        public bool GetIsSFM()
        {
            return m_TableParam.m_IsSFM;
        }

        /// <summary>
        /// Like SetIsRelative: only ListData models take the flag. StatModel and the list models
        /// read it at creation.
        /// </summary>
        public void SetIsSFM(bool isSFM)
        {
            m_TableParam.m_IsSFM = isSFM;

            foreach (var item in m_lstSignalModel)
            {
                if (item is ListData)
                {
                    (item as ListData).SetIsSFM(isSFM);
                }
            }

            m_BaseDraw.SetIsCanUseLastWidth(false);

            RefreshControl();
        }

        public int GetOrder()
        {
            return m_TableParam.m_Order;
        }

        /// <summary>
        /// Order goes only to BodeModel instances and is also passed to Bode models created later.
        /// </summary>
        public void SetOrder(int order)
        {
            m_TableParam.m_Order = order;

            foreach (var item in m_lstSignalModel)
            {
                if (item is BodeModel)
                {
                    (item as BodeModel).SetOrder(order);
                }
            }

            RefreshControl();
        }

        public bool GetIsIsSingleValue()
        {
            return m_TableParam.m_IsSingleValue;
        }

        /// <summary>
        /// Switching mode recomputes the row count of each ListData model: 1 in single-value mode,
        /// otherwise the stored count.
        /// </summary>
        public void SetIsSingleValue(bool b)
        {
            m_TableParam.m_IsSingleValue = b;
            SetRowCountEx();
            RefreshControl();
        }

        /// <summary>
        /// Re-reads preview info from the parent and gives it to every model, null included.
        /// </summary>
        public void SetPreviewInfo()
        {
            PreviewInfo pvInfo = GetPreviewInfo();
            foreach (var item in m_lstSignalModel)
            {
                item.SetPreviewInfo(pvInfo);
            }

            RefreshControl();
        }

        /// <summary>
        /// Row count handed to models: 0 without a parent, 1 in single-value mode, otherwise
        /// m_RowCount.
        /// </summary>
        int GetRowCountEx()
        {
            if (m_Parent == null)
            {
                return 0;
            }

            if (m_TableParam.m_IsSingleValue == true)
            {
                return 1;
            }

            return m_TableParam.m_RowCount;
        }

        void SetRowCountEx()
        {
            foreach (var item in m_lstSignalModel)
            {
                if (item is ListData)
                {
                    int count = GetRowCountEx();
                    (item as ListData).SetRowCount(count);
                }
            }
        }

        public int GetRowCount()
        {
            return m_TableParam.m_RowCount;
        }

        /// <summary>
        /// Accepts 0 to MaxRowCount inclusive and silently ignores anything else. With the default
        /// ceiling of 1000, a call with 1500 changes nothing, while 1000 is stored and pushed to
        /// every ListData model.
        /// </summary>
        public void SetRowCount(int rowCount)
        {
            if (rowCount > MaxRowCount)
            {
                return;
            }
            else if (rowCount < 0)
            {
                return;
            }
            else
            {
                m_TableParam.m_RowCount = rowCount;
            }

            SetRowCountEx();
            RefreshControl();
        }

        public bool GetIsStoreData()
        {
            return m_TableParam.m_IsStoreData;
        }

        /// <summary>
        /// Pushes the flag to SerialModel instances only, then stores it so that models created
        /// later get it too.
        /// </summary>
        public void SetIsStoreData(bool isStoreData)
        {
            int count = m_lstSignalModel.Count;
            for (int i = 0; i < count; i++)
            {
                BaseModel signalModel = m_lstSignalModel[i];
                if (signalModel is SerialModel == false)
                {
                    continue;
                }

                SerialModel serialSignalModel = signalModel as SerialModel;

                serialSignalModel.SetIsStoreData(isStoreData);
            }

            m_TableParam.m_IsStoreData = isStoreData;

            RefreshControl();
        }

        /// <summary>
        /// Reached through operate ID 503. It pushes the flag to SerialModel instances and stores
        /// it for new time-serial models.
        /// </summary>
        private void SetIsValrolorCFileSignal(bool isValrolorCFileSignal)
        {
            List<BaseModel> signals = GetBaseModel<SerialModel>();
            for (int i = 0; i < signals.Count; i++)
            {
                SerialModel serialSignal = signals[i] as SerialModel;
                serialSignal.SetIsValrolorCFileSignal(isValrolorCFileSignal);
            }

            m_TableParam.m_IsValrolorCfileSignal = isValrolorCFileSignal;

            RefreshControl();
        }

        /// <summary>
        /// True when every model is ListData, which includes an empty table.
        /// </summary>
        public bool IsListData()
        {
            bool bRet = true;
            for (int i = 0; i < m_lstSignalModel.Count; i++)
            {
                var item = m_lstSignalModel[i];
                if (item is ListData == false)
                {
                    bRet = false;
                    break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// The first model's type picks the table layout; an empty table gives Non.
        /// </summary>
        public ModelType GetModelType()
        {
            ModelType modelType;

            if (m_lstSignalModel.Count > 0)
            {
                modelType = m_lstSignalModel[0].GetModelType();
            }
            else
            {
                modelType = ModelType.Non;
            }

            return modelType;
        }

        /// <summary>
        /// Compares signals by reference and scans the whole list.
        /// </summary>
        bool IsExist(Algorithm.Signal signal)
        {
            bool bRet = false;

            foreach (var item in m_lstSignalModel)
            {
                if (item.GetSignal() == signal)
                {
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Clears every SerialModel's same-test-data flag. Then, only if there is at least one
        /// model and all of them are SerialModel, each one is compared with the first model, the
        /// first with itself, and the flag is set from the result.
        /// </summary>
        void CheckIsSameTestData()
        {
            List<BaseModel> lstSignal = GetBaseModel<SerialModel>();
            foreach (SerialModel item in lstSignal)
            {
                item.SetIsSameTestData(false);
            }

            if (lstSignal.Count != m_lstSignalModel.Count)
            {
                return;
            }

            if (lstSignal.Count == 0)
            {
                return;
            }

            BaseModel serialModel = lstSignal[0];

            lstSignal = GetBaseModel<SerialModel>();
            foreach (SerialModel item in lstSignal)
            {
                bool isGetData = item.IsSameTestData(serialModel);
                item.SetIsSameTestData(isGetData);
            }
        }

        /// <summary>
        /// Collects the distinct indices of the groups that contain any given type and needs
        /// exactly one. With the default group, 165 and 193 give index 0 only, so true. For 30 and
        /// 40, no group matches, so false. A type found in no group does not count against the
        /// other type.
        /// </summary>
        private bool IsSameTypeStatSignal(params int[] lstType)
        {
            List<int> lstTemp = new List<int>();

            foreach (var item in lstType)
            {
                for (int i = 0; i < m_lstStatSignalType.Count; i++)
                {
                    if (m_lstStatSignalType[i].Contains(item))
                    {
                        if (lstTemp.Contains(i) == false)
                        {
                            lstTemp.Add(i);
                        }
                    }
                }
            }

            if (lstTemp.Count == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a model for the signal unless one already exists. The compatibility rules may clear
        /// the table first, and new models take their settings from m_TableParam.
        /// </summary>
        private void AddController(Signal signal, string runSerial)
        {
            if (IsExist(signal))
            {
                return;
            }

            // Removing the handlers before RegisterSignalEvent adds them again keeps this chat to
            // one subscription per signal.
            UnRegisterSignalEvent(signal);

            // Compatibility with the current first model. A time-serial table keeps its models
            // only when the new signal is also time-serial and its sample rate equals that of
            // every existing model. A stat table keeps them only when IsSameTypeStatSignal accepts
            // both types. Any other table is always cleared. Example: adding a 2000 Hz time signal
            // to 1000 Hz ones clears the table first.
            if (m_lstSignalModel.Count > 0)
            {
                Signal lastSignal = m_lstSignalModel[0].GetSignal();
                bool bLastIsTime = lastSignal.IsTimeSerial();
                bool bIsStat = lastSignal.IsStatSerial();
                int lastSignalType = lastSignal.GetSignalType();

                bool bIsTime = signal.IsTimeSerial();
                int newSignalType = signal.GetSignalType();

                if (bLastIsTime == true)
                {
                    bool bIsClear = false;
                    if (bIsTime == false)
                    {
                        bIsClear = true;
                    }
                    else
                    {
                        float sampleFreq = signal.GetSampleFreq();
                        for (int i = 0; i < m_lstSignalModel.Count; i++)
                        {
                            var item = m_lstSignalModel[i];
                            if (item.GetSignal().GetSampleFreq() != sampleFreq)
                            {
                                bIsClear = true;
                                break;
                            }
                        }
                    }

                    if (bIsClear == true)
                    {
                        RemoveAllController();
                    }
                }
                else if (bIsStat == true)
                {
                    if (IsSameTypeStatSignal(lastSignalType, newSignalType) == false)
                    {
                        RemoveAllController();
                    }
                }
                else
                {
                    RemoveAllController();
                }
            }

            int digitalCount = m_TableParam.m_DigitalCount;
            PreviewInfo previewInfo = GetPreviewInfo();
            int signalType = signal.GetSignalType();
            int rowCount = GetRowCountEx();
            BaseModel signalModel = null;

            // Model choice. Time-serial type 1 uses NtpMeasureTypeModel for measure types 56 and
            // 57 and TimeSerialModel otherwise; other time-serial types use SerialModel. Stat
            // types 40, 30 and 167 each have their own model, and the rest use StatModel. Type
            // 111, outside both families, uses StrengthMapModel.
            if (signal.IsTimeSerial())
            {
                if (signalType == 1)
                {
                    int measuretype = signal.GetMeasureType();

                    if (measuretype == 56 || measuretype == 57)
                    {
                        signalModel = new NtpMeasureTypeModel(signal, runSerial,
                            digitalCount,
                            previewInfo,
                            m_TableParam.m_IsRelative,
                            m_TableParam.m_IsSFM,
                            rowCount,
                            m_TableParam.m_IsStoreData,
                            m_TableParam.m_IsValrolorCfileSignal,
                            IsBalance(signal));
                    }
                    else
                    {
                        signalModel = new TimeSerialModel(signal, runSerial,
                            digitalCount,
                            previewInfo,
                            m_TableParam.m_IsRelative,
                            m_TableParam.m_IsSFM,
                            rowCount,
                            m_TableParam.m_IsStoreData,
                            m_TableParam.m_IsValrolorCfileSignal,
                            IsBalance(signal));
                    }
                }
                else
                {
                    signalModel = new SerialModel(signal, runSerial,
                        digitalCount,
                        previewInfo,
                        m_TableParam.m_IsRelative,
                        m_TableParam.m_IsSFM,
                        rowCount,
                        m_TableParam.m_IsStoreData,
                        m_TableParam.m_IsValrolorCfileSignal);
                }
            }
            else if (signal.IsStatSerial())
            {
                if (signalType == 40)
                {
                    signalModel = new BodeModel(signal, runSerial,
                        digitalCount,
                        previewInfo,
                        m_TableParam.m_Order);
                }
                else if (signalType == 30)
                {
                    signalModel = new TunnelModel(signal, runSerial,
                        digitalCount,
                        previewInfo);
                }
                else if (signalType == 167)
                {
                    signalModel = new ShakeFeelingModel(
                        signal, runSerial,
                        digitalCount,
                        previewInfo,
                        m_TableParam.m_IsRelative,
                        m_TableParam.m_IsSFM,
                        rowCount);
                }
                else
                {
                    signalModel = new StatModel(signal, runSerial,
                        digitalCount,
                        previewInfo,
                        m_TableParam.m_IsRelative,
                        m_TableParam.m_IsSFM,
                        rowCount);
                }
            }
            else if (signalType == 111)
            {
                signalModel = new StrengthMapModel(signal, runSerial,
                    digitalCount,
                    previewInfo);
            }

            // A signal no branch accepts adds nothing, even though the compatibility step may
            // already have cleared the table.
            if (signalModel == null)
            {
                return;
            }

            // Keeps the list at MaxChannelCount by removing the oldest model first.
            if (m_lstSignalModel.Count == MaxChannelCount)
            {
                RemoveController(m_lstSignalModel[0]);
            }

            m_lstSignalModel.Add(signalModel);

            // Same-test-data flags depend on the whole set, so they are recomputed after each add.
            // Signal events are registered last, once the model is in the list.
            CheckIsSameTestData();
            RegisterSignalEvent(signal);
        }

        private void UnRegisterSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventSignalNameChanged -= new EventHandler<SignalInfoChangeEventArgs>(SignalNameChanged);
                signal.EventDelSignal -= new EventHandler<SignalEventArgs>(SignalDel);
                signal.EventSignalClosed -= new EventHandler<SignalEventArgs>(SignalClosed);
                signal.EventStatusChanged -= new EventHandler<SignalEventArgs>(SignalStatusChanged);
            }
        }

        private void RegisterSignalEvent(Signal signal)
        {
            if (signal != null)
            {
                signal.EventSignalNameChanged += new EventHandler<SignalInfoChangeEventArgs>(SignalNameChanged);
                signal.EventDelSignal += new EventHandler<SignalEventArgs>(SignalDel);
                signal.EventSignalClosed += new EventHandler<SignalEventArgs>(SignalClosed);
                signal.EventStatusChanged += new EventHandler<SignalEventArgs>(SignalStatusChanged);
            }
        }

        /// <summary>
        /// Each model refreshes its own table data before rows are built from it.
        /// </summary>
        private void GetNewData()
        {
            foreach (var item in m_lstSignalModel)
            {
                item.RefreshTableData();
            }
        }

        /// <summary>
        /// An empty model list yields an empty row list, so DrawAllLine returns early without
        /// drawing.
        /// </summary>
        void GetTableData()
        {
            if (m_lstSignalModel.Count == 0)
            {
                SetContent(new List<TableRow>());
                return;
            }

            List<TableRow> lstRow = null;

            if (m_TableParam.m_IsSingleValue == true)
            {
                lstRow = GetSingleValueTableData();
            }
            else
            {
                lstRow = GetCommonTableData();
            }

            SetContent(lstRow);
        }

        /// <summary>
        /// Builds rows for the first model's type. Each branch casts every model to that branch's
        /// type, so all models must match it.
        /// </summary>
        private List<TableRow> GetCommonTableData()
        {
            Color contentColor = DefaultContentColor;
            List<TableRow> lstRow = new List<TableRow>();


            //获取表格内容
            ModelType modelType = GetModelType();
            switch (modelType)
            {
                // List layouts. A header row holds "Time" plus name(unit) for each model, followed
                // by one row per index up to the longest X list. The X column comes from the first
                // model only, and shorter lists give blank cells. Example: X lengths 5 and 3 give
                // six rows, and if the second Y list has 3 entries, its cells in the last two data
                // rows are blank.
                case ModelType.SerialData:
                case ModelType.TimeSignalData:
                case ModelType.CommonStat:
                case ModelType.ShakeFeeling:
                {
                    TableRow row = new TableRow();
                    row.AddCell("Time", contentColor);

                    foreach (ListData item in m_lstSignalModel)
                    {                        
                        Signal signal = item.GetSignal();
                        row.AddCell(GetSignalInfo(signal), contentColor);
                    }

                    lstRow.Add(row);

                    int maxCount = 0;
                    int count;

                    for (int i = 0; i < m_lstSignalModel.Count; i++)
                    {
                        count = ((ListData)m_lstSignalModel[i]).GetXData().Count;

                        if (i == 0)
                        {                            
                            maxCount = count;
                        }
                        else
                        {
                            if (count > maxCount)
                            {
                                maxCount = count;
                            }
                        }
                    }

                    List<string> lstXdata = ((ListData)m_lstSignalModel[0]).GetXData();
                    for (int i = 0; i < maxCount; i++)
                    {
                        row = new TableRow();

                        if (lstXdata.Count <= i)
                        {
                            row.AddCell("", contentColor);
                        }
                        else
                        {
                            row.AddCell(lstXdata[i], contentColor);
                        }

                        foreach (ListData item in m_lstSignalModel)
                        {
                            List<string> lstData = item.GetYData();
                            if (lstData.Count <= i)
                            {
                                row.AddCell("", contentColor);
                            }
                            else
                            {
                                row.AddCell(lstData[i], contentColor);
                            }
                        }
                        lstRow.Add(row);
                    }
                }
                    break;
                // Bode: one header row from BodeModel.ListHeader, then exactly one row per model.
                case ModelType.Bode:
                {
                    TableRow row = new TableRow();
                    row.AddCell(BodeModel.ListHeader, contentColor);

                    lstRow.Add(row);

                    foreach (BodeModel item in m_lstSignalModel)
                    {
                        row = new TableRow();
                        row.AddCell(item.GetRowData(), contentColor);

                        lstRow.Add(row);
                    }
                }
                    break;
                // Tunnel: a header row, then every row each model returns, appended model by model
                // in column order.
                case ModelType.Tunnel:
                {
                    TableRow row = new TableRow();
                    row.AddCell(TunnelModel.ListHeader, contentColor);

                    lstRow.Add(row);

                    foreach (TunnelModel item in m_lstSignalModel)
                    {
                        var rowdatas = item.GetRowData();
                        foreach (var rowdata in rowdatas)
                        {
                            row = new TableRow();
                            row.AddCell(rowdata, contentColor);

                            lstRow.Add(row);
                        }
                    }
                }
                    break;
                // Strength map: same pattern as tunnel, each model contributing several rows of
                // cells.
                case ModelType.StrengthMap:
                    {
                        TableRow row = new TableRow();
                        row.AddCell(StrengthMapModel.ListHeader, contentColor);

                        lstRow.Add(row);

                        foreach (StrengthMapModel item in m_lstSignalModel)
                        {
                            List<List<string>> lstRowData = item.GetRowData();
                            foreach (var rowdata in lstRowData)
                            {
                                row = new TableRow();
                                row.AddCell(rowdata, contentColor);

                                lstRow.Add(row);
                            }
                        }
                    }
                    break;
            }

            return lstRow;
        }

        /// <summary>
        /// Lays out a single-value table as repeated pairs of rows, with names first and then each
        /// model's first Y value. Each pair holds as many columns as fit the parent's width.
        /// </summary>
        private List<TableRow> GetSingleValueTableData()
        {
            int groupCount = 0;
            if (m_Parent != null)
            {
                // A 1×1 bitmap supplies a Graphics for measuring text. The widest name or first
                // value, plus 10 pixels, sets the column width, and m_InitMinWidth acts as the
                // floor.
                Bitmap bitmap = new Bitmap(1, 1);
                Graphics graph = Graphics.FromImage(bitmap);
                float maxWidth = 0;
                foreach (ListData item in m_lstSignalModel)
                {
                    string signalInfo = GetSignalInfo(item.GetSignal());

                    SizeF sizeF = graph.MeasureString(signalInfo, m_DrawParam.m_ContentFont);

                    float realWidth = sizeF.Width + 10;
                    if (realWidth > maxWidth)
                    {
                        maxWidth = realWidth;
                    }

                    List<string> lstYData = item.GetYData();
                    string data = "";
                    if (lstYData.Count > 0)
                    {
                        data = lstYData[0];
                    }

                    sizeF = graph.MeasureString(data, m_DrawParam.m_ContentFont);

                    realWidth = sizeF.Width + 10;
                    if (realWidth > maxWidth)
                    {
                        maxWidth = realWidth;
                    }
                }

                bitmap.Dispose();
                bitmap = null;

                if (maxWidth < m_TableParam.m_InitMinWidth)
                {
                    maxWidth = m_TableParam.m_InitMinWidth;
                }

                // Each column takes its width plus 1. Example: a parent 800 wide with a widest
                // cell of 79 gives 800 / 80 = 10 columns.
                groupCount = (int)(m_Parent.Width/(maxWidth+1));
            }
            var count = m_lstSignalModel.Count;
            // Clamped to the range 1 to count. A narrow parent or a missing parent still gets one
            // column, and there are never more columns than signals.
            if (groupCount < 1)
            {
                groupCount = 1;
            }
            else if (groupCount > count)
            {
                groupCount = count;
            }

            // Example: 23 signals in 10 columns give k = 2 full pairs covering 0–9 and 10–19.
            // lastpart = 3, so a third pair covers 20–29 with 7 blank cells.
            int k = count / groupCount;
            int lastpart = count % groupCount;

            List<TableRow> lstRet = new List<TableRow>();

            {
                for (int i = 0; i < k; i++)
                {
                    int startIndex = i * groupCount;
                    int endIndex = (i + 1) * groupCount;

                    FillData(startIndex, endIndex, count, ref lstRet);
                }

                if (lastpart > 0)
                {
                    FillData(k * groupCount, (k + 1) * groupCount, count, ref lstRet);
                }

                return lstRet;
            }
        }

        /// <summary>
        /// Caption as name(unit), or just the name when the unit is null or empty; for example
        /// "Speed" with "km/h" gives "Speed(km/h)".
        /// </summary>
        private string GetSignalInfo(Signal signal)
        {
            string name = signal.GetName();
            string unit = signal.GetUnit();
            string nameUnit = name;

            if (string.IsNullOrEmpty(unit) == false)
            {
                nameUnit = string.Concat(name, "(", unit, ")");
            }

            return nameUnit;
        }

        /// <summary>
        /// Adds two rows for indices startIndex up to endIndex: names, then each model's first Y
        /// value. Indices at or past allCount become blank cells, so both rows have the same width.
        /// Every model must be ListData.
        /// </summary>
        private void FillData(int startIndex, int endIndex, int allCount, ref List<TableRow> lstRow)
        {
            Color contentColor = DefaultContentColor;
            //获取表格内容
            TableRow row1 = new TableRow();

            for (int i = startIndex; i < endIndex; i++)
            {
                if (i >= allCount)
                {
                    row1.AddCell("", contentColor);

                    continue;
                }

                Signal signal = m_lstSignalModel[i].GetSignal();
                row1.AddCell(GetSignalInfo(signal), contentColor);
            }

            lstRow.Add(row1);

            TableRow row2 = new TableRow();

            for (int j = startIndex; j < endIndex; j++)
            {
                if (j >= allCount)
                {
                    row2.AddCell("", contentColor);

                    continue;
                }

                ListData data = m_lstSignalModel[j] as ListData;

                List<string> lstYData = data.GetYData();
                if (lstYData.Count > 0)
                {
                    row2.AddCell(lstYData[0], contentColor);
                }
                else
                {
                    row2.AddCell("", contentColor);
                }
            }

            lstRow.Add(row2);
        }

        /// <summary>
        /// Replaces the reference rather than filling the old list, so lists handed out earlier
        /// stay as they were.
        /// </summary>
        private void SetContent(List<TableRow> lstRow)
        {
            m_lstRow = lstRow;
        }
        #endregion

        #region 信号事件处理
        /// <summary>
        /// A rename only needs a repaint, because captions are read from the signal when rows are
        /// rebuilt.
        /// </summary>
        void SignalNameChanged(object sender, SignalInfoChangeEventArgs e)
        {
            RefreshControl();
        }

        /// <summary>
        /// A deleted or closed signal leaves the table; RemoveController ignores signals it does
        /// not hold.
        /// </summary>
        void SignalDel(object sender, SignalEventArgs e)
        {
            Signal signal = e.datachangesignal;
            RemoveController(signal);

            RefreshControl();
        }

        void SignalClosed(object sender, SignalEventArgs e)
        {
            Signal signal = e.datachangesignal;
            RemoveController(signal);

            RefreshControl();
        }

        /// <summary>
        /// A signal whose status turns off is removed from the table.
        /// </summary>
        void SignalStatusChanged(object sender, SignalEventArgs e)
        {
            if (e.datachangesignal.IsSignalStatusON() == false)
            {
                RemoveController(e.datachangesignal);
            }
        }
        #endregion

        #region Controller Manager
        /// <summary>
        /// Keeps removing index 0 until the list is empty, so each model is unregistered and
        /// disposed through RemoveController.
        /// </summary>
        private void RemoveAllController()
        {
            while (m_lstSignalModel.Count > 0)
            {
                RemoveController(m_lstSignalModel[0]);
            }
        }

        /// <summary>
        /// Finds the first model holding this signal by reference. The result is null when there is
        /// none, and the overload ignores that.
        /// </summary>
        private void RemoveController(Signal signal)
        {
            var signalModel = m_lstSignalModel.Where(s => s.GetSignal() == signal).FirstOrDefault();
            RemoveController(signalModel);
        }

        /// <summary>
        /// Unregisters the signal's events, disposes the model, drops it from the list and
        /// recomputes the same-test-data flags.
        /// </summary>
        private void RemoveController(BaseModel signalModel)
        {
            if (signalModel == null)
            {
                return;
            }

            Algorithm.Signal srcSignal = signalModel.GetSignal();
            UnRegisterSignalEvent(srcSignal);

            signalModel.Dispose();

            m_lstSignalModel.Remove(signalModel);

            CheckIsSameTestData();
        }
        #endregion

        #region Analysis Param
        /// <summary>
        /// Copies grid colour, panel colour and font from the current style on each build, so style
        /// changes show at the next paint.
        /// </summary>
        private void FillDrawParam()
        {
            m_DrawParam.m_GridColor = m_CurrentStyle.ClrGrid;

            m_DrawParam.m_PanelColor = m_CurrentStyle.ClrChartPanel;

            m_DrawParam.m_ContentFont = m_CurrentStyle.FontInfoTitle;
        }
        #endregion

        #region Style
        public override void SetStyleParam(StyleParamter param)
        {
            base.SetStyleParam(param);

            RefreshControl();
        }

        public override void ReSetStyleParam()
        {
            base.ReSetStyleParam();

            RefreshControl();
        }
        #endregion

        #region Mouse & KeyBoard Deal
        /// <summary>
        /// Scrolling goes only through this public method; the (long, IntPtr) override below
        /// returns false.
        /// </summary>
        public void MouseWheel(int wheelLines, bool isUp)
        {
            m_BaseDraw.MouseWheel(wheelLines, isUp);

            RefreshControl();
        }

        /// <summary>
        /// A press on a BaseDraw button clicks once at once and starts the 500 ms hold timer, with
        /// the button kind stored in Tag. A press anywhere else goes to BaseDraw's own handling.
        /// </summary>
        public override bool LButtonDown(Point point, IntPtr pWnd)
        {
            ButtonKind kind;
            if (m_BaseDraw.IsMouseDownOnButton(point, out kind))
            {
                m_BaseDraw.ClickButton(kind);

                m_AnalysisMouseIsStartTimer.Tag = kind;
                m_AnalysisMouseIsStartTimer.Start();
            }
            else
            {
                m_BaseDraw.LeftButtonDown(point);
            }

            RefreshControl();
            return true;
        }

        /// <summary>
        /// Release stops both the hold timer and any repeating clicks, whichever is running.
        /// </summary>
        public override bool LButtonUp(Point point, IntPtr pWnd)
        {
            m_AnalysisMouseIsStartTimer.Stop();

            m_BaseDraw.LeftButtonUp(point);

            m_MouseSequenceClick.Stop();

            RefreshControl();
            return true;
        }

        public override bool MouseMove(Point point, IntPtr pWnd)
        {
            m_BaseDraw.MouseMove(point, m_Parent);

            RefreshControl();
            return true;
        }

        public override bool MouseWheel(long detal, IntPtr pWnd)
        {
            return false;
        }

        /// <summary>
        /// A key that BaseDraw maps to a button acts like a mouse press: one click now, then
        /// repeats after 500 ms until KeyUp. Every key returns true.
        /// </summary>
        public override bool KeyDown(Keys key, IntPtr pWnd)
        {
            ButtonKind kind;
            if (m_BaseDraw.IsKeyNeedDeal(key, out kind))
            {
                m_BaseDraw.ClickButton(kind);

                RefreshControl();

                m_KeyBoardIsStartTimer.Tag = kind;
                m_KeyBoardIsStartTimer.Start();
            }

            return true;
        }

        public override bool KeyUp(Keys key, IntPtr pWnd)
        {
            m_KeyBoardIsStartTimer.Stop();
            m_KeyBoardSequenceClick.Stop();            

            return true;
        }
        #endregion

        #region XmlOperate
        /// <summary>
        /// Writes TableParam and the models, used to rebuild the table, then the built rows and
        /// draw settings, used for Word display. replaceInfo and both flags are not used.
        /// </summary>
        public override void SaveLayOut(XmlElement node
                , Display.ReplaceOnlineSignalInfo replaceInfo
                , bool bSaveData = false, bool bWordSave = false)
        {
            SaveCustomLayOut(node);

            SaveWordLayOut(node);
        }

        /// <summary>
        /// BaseModels is written only when models exist; LoadCustomLayOut treats a missing node as
        /// an empty table.
        /// </summary>
        private void SaveCustomLayOut(XmlElement node)
        {
            XmlElement tableNode;
            tableNode = node.OwnerDocument.CreateElement("TableParam");
            m_TableParam.SaveLayOut(tableNode);
            node.AppendChild(tableNode);

            if (m_lstSignalModel.Count > 0)
            {
                tableNode = node.OwnerDocument.CreateElement("BaseModels");
            }
            else
            {
                return;
            }

            XmlElement signalNode;
            signalNode = node.AppendChild(tableNode) as XmlElement;

            foreach (var item in m_lstSignalModel)
            {
                XmlElement itemNode = signalNode.OwnerDocument.CreateElement("BaseModel");

                item.SaveLayOut(itemNode);

                signalNode.AppendChild(itemNode);
            }
        }

        /// <summary>
        /// Saves the rows from the last build, so the stored text matches what was last drawn.
        /// </summary>
        private void SaveWordLayOut(XmlElement node)
        {
            XmlElement tableNode;
            tableNode = node.OwnerDocument.CreateElement(XML_TABLEDATA);

            node.AppendChild(tableNode);

            XmlElement rowNode;
            for (int i = 0; i < m_lstRow.Count; i++)
            {
                TableRow item = m_lstRow[i];
                rowNode = node.OwnerDocument.CreateElement("TableRow");
                
                item.SaveLayOut(rowNode);

                tableNode.AppendChild(rowNode);
            }

            tableNode = node.OwnerDocument.CreateElement("DrawParam");

            node.AppendChild(tableNode);
            m_DrawParam.SaveLayOut(tableNode);
        }

        /// <summary>
        /// Normal chats rebuild their models from the saved signals; Word chats restore only rows
        /// and draw settings.
        /// </summary>
        public override void LoadLayOut(XmlNode root, Algorithm.IFindSignal findsignal = null, Algorithm.ISignalInfoQuery query = null)
        {
            if (m_IsForWord == false)
            {
                LoadCustomLayOut(root, findsignal);
            }
            else
            {
                LoadWordLayOut(root);
            }
        }

        /// <summary>
        /// Each saved model is resolved to a signal through findsignal. Entries without a signal or
        /// run serial are skipped. The rest go through AddController, so the compatibility rules
        /// and the channel cap apply again on load.
        /// </summary>
        private void LoadCustomLayOut(XmlNode root
                , IFindSignal findsignal)
        {
            XmlNode tableNode;
            tableNode = root.SelectSingleNode("TableParam");

            m_TableParam.LoadLayOut(tableNode);                

            tableNode = root.SelectSingleNode("BaseModels");

            if (tableNode == null)
            {
                ResetParam();
                return;
            }

            XmlNodeList nodelist;
            nodelist = tableNode.SelectNodes("BaseModel");

            for (int i = 0; i < nodelist.Count; i++)
            {
                XmlNode nl = nodelist[i];

                Algorithm.Signal signal;
                string strrunSerial;
                BaseModel.LoadLayOut(nl
                                                , findsignal
                                                , out signal
                                                , out strrunSerial);
                if (signal == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(strrunSerial))
                {
                    continue;
                }

                AddController(signal, strrunSerial);
            }

            ResetParam();
        }

        /// <summary>
        /// Clears the current rows, then loads the saved rows in order; a missing TableData node
        /// leaves the table empty.
        /// </summary>
        private void LoadWordLayOut(XmlNode root)
        {
            m_lstRow.Clear();

            XmlNode tableNode;
            tableNode = root.SelectSingleNode(XML_TABLEDATA);

            if (tableNode != null)
            {
                XmlNodeList nodelist;
                nodelist = tableNode.SelectNodes("TableRow");

                for (int i = 0; i < nodelist.Count; i++)
                {
                    TableRow row = TableRow.LoadLayOut(nodelist[i]);

                    m_lstRow.Add(row);
                }
            }

            tableNode = root.SelectSingleNode("DrawParam");

            m_DrawParam.LoadLayOut(tableNode);
        }

        public override void SyncReceiveOperateID(Command cmd)
        {
        }
        #endregion

        #region Save & Load Data
        public override bool SaveWordData(string strPath)
        {
            return false;
        }

        public override bool LoadWordData(string strPath)
        {
            return false;
        }

        #endregion

        #region Edit Controller

        public override bool RButtonDown(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool RButtonUp(Point point, IntPtr pWnd)
        {
            return false;
        }

        public override bool LButtonDblClk(Point point, IntPtr pWnd)
        {
            return false;
        }
        #endregion

        #region Mouse Input
        /// <summary>
        /// Sets a 500 ms hold delay. Tick is subscribed each time this runs, and the constructor
        /// calls it once.
        /// </summary>
        private void InitMouseAnalysisTimer()
        {
            if (m_AnalysisMouseIsStartTimer == null)
            {
                m_AnalysisMouseIsStartTimer = new System.Windows.Forms.Timer();
            }

            m_AnalysisMouseIsStartTimer.Tick += new EventHandler(m_MouseIsStartTimer_Tick);
            m_AnalysisMouseIsStartTimer.Interval = 500;
        }

        /// <summary>
        /// The held button clicks once more. The timer stops, so it fires only once per press, and
        /// the sequence control takes over repeating.
        /// </summary>
        void m_MouseIsStartTimer_Tick(object sender, EventArgs e)
        {
            ButtonKind kind = (ButtonKind)m_AnalysisMouseIsStartTimer.Tag;
            m_BaseDraw.ClickButton(kind);

            m_AnalysisMouseIsStartTimer.Stop();
            m_MouseSequenceClick.Start(kind);
        }

        private void InitMouseSequenceClickControl()
        {
            m_MouseSequenceClick = new SequenceClickControl();

            m_MouseSequenceClick.DoClickWork += new Action<ButtonKind>(m_MouseSequenceClick_DoWork);
        }

        void m_MouseSequenceClick_DoWork(ButtonKind obj)
        {
            m_BaseDraw.ClickButton(obj);

            RefreshControl();
        }

        /// <summary>
        /// Detaches both handlers, then disposes the sequence control, then stops and disposes the
        /// timer.
        /// </summary>
        private void DisposeMouseTimer()
        {
            m_MouseSequenceClick.DoClickWork -= new Action<ButtonKind>(m_MouseSequenceClick_DoWork);

            m_AnalysisMouseIsStartTimer.Tick -= new EventHandler(m_MouseIsStartTimer_Tick);

            m_MouseSequenceClick.Dispose();

            m_AnalysisMouseIsStartTimer.Stop();

            m_AnalysisMouseIsStartTimer.Dispose();
        }
        #endregion

        #region KeyBoard Input
        private void InitKeyBoardAnalysisTimer()
        {
            if (m_KeyBoardIsStartTimer == null)
            {
                m_KeyBoardIsStartTimer = new System.Windows.Forms.Timer();
            }

            m_KeyBoardIsStartTimer.Tick += new EventHandler(m_KeyBoardIsStartTimer_Tick);
            m_KeyBoardIsStartTimer.Interval = 500;
        }

        /// <summary>
        /// Same hold logic as the mouse timer: one more click, then the sequence control repeats
        /// until KeyUp.
        /// </summary>
        void m_KeyBoardIsStartTimer_Tick(object sender, EventArgs e)
        {
            ButtonKind kind = (ButtonKind)m_KeyBoardIsStartTimer.Tag;
            m_BaseDraw.ClickButton(kind);

            m_KeyBoardSequenceClick.Start(kind);

            m_KeyBoardIsStartTimer.Stop();
        }

        private void InitKeyBoardSequenceClickControl()
        {
            m_KeyBoardSequenceClick = new SequenceClickControl();

            m_KeyBoardSequenceClick.DoClickWork += new Action<ButtonKind>(m_KeyBoardSequenceClick_DoWork);
        }

        void m_KeyBoardSequenceClick_DoWork(ButtonKind obj)
        {
            m_BaseDraw.ClickButton(obj);

            RefreshControl();
        }

        /// <summary>
        /// Stops the hold timer first, then detaches the handlers and disposes both objects.
        /// </summary>
        private void DisposeKeyBoardTimer()
        {
            m_KeyBoardIsStartTimer.Stop();

            m_KeyBoardSequenceClick.DoClickWork -= new Action<ButtonKind>(m_KeyBoardSequenceClick_DoWork);

            m_KeyBoardSequenceClick.Dispose();
            
            m_KeyBoardIsStartTimer.Tick -= new EventHandler(m_KeyBoardIsStartTimer_Tick);

            m_KeyBoardIsStartTimer.Dispose();
        }
        #endregion
    }
}
