/*
 * Runs a wizard of measurement pages inside one WPF panel and keeps the pages on a list used as a
 * stack: the last entry is the current page and is shown in gbMainContent. Next validates the
 * current page and pushes the following one, Previous pops it, and every page shares the one
 * balanceData object that this panel owns. The run button starts and stops measurement on the
 * current page and pauses or resumes the algorithm named by balanceData.AlgName. The Loaded
 * handler builds the first page and subscribes to signal unit changes, and Dispose undoes that.
 * Results can be saved to and reloaded from XML, or exported as a Word report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Algorithm;
using Display;
using ObdeVio;
using System.Xml;

using FenbeVel;

namespace ViewControl.Views
{
	/// <summary>
	/// MainPanel.xaml 的交互逻辑
	/// </summary>
	public partial class MainPanel : UserControl, IDisposable
	{
        /// <summary>
        /// balanceData is created here because Dispose and every handler use it; the rest of the
        /// setup waits for Loaded, so Param, Query, QueryControl and m_OutPutParam can still be
        /// assigned by the owner after construction.
        /// </summary>
        public MainPanel()
        {
            InitializeComponent();
            balanceData = new BalanceData();
            this.Loaded += new RoutedEventHandler(MainPanel_Loaded);
            this.PreviewKeyDown += new KeyEventHandler(MainPanel_PreviewKeyDown);
        }

        #region Data member
        /// <summary>
        /// Tag value that makes ResetForeground leave a TextBlock's foreground unchanged.
        /// </summary>
        public const string SpecialTextBlock = "Special";
		/// <summary>
		/// The bool passed is true only while btnComplete is both visible and enabled;
		/// SetOutputEnable computes it.
		/// </summary>
		public delegate void BalanceOutputEnable(bool enable);
		/// <summary>
		/// Set from balanceData.AlgName in BindContent when the data had no name yet.
		/// </summary>
		public string AlgName;
		/// <summary>
		/// Called by SetOutputEnable after each step change or measurement toggle; may be left
		/// null.
		/// </summary>
		public BalanceOutputEnable OutputEnable;
		IQuery query;

		public IQuery Query
		{
			get { return query; }
			set { query = value; }
		}

		Display.StyleParamter param;

		public Display.StyleParamter Param
		{
			get { return param; }
			set { param = value; }
		}

		/// <summary>
		/// Source of the speed and serial signals in RegisterSignal and UnregisterSignal, and
		/// passed to SetupPanel and PreMeasure, so it must be set before Loaded and still be set
		/// when Dispose runs.
		/// </summary>
		ILookupSignal queryControl;

		public ILookupSignal QueryControl
		{
			get { return queryControl; }
			set { queryControl = value; }
		}

		/// <summary>
		/// Stack of wizard pages; the last element is the current page, and Validate, Measure, Stop
		/// and SetStyleParam are only ever called on it.
		/// </summary>
		List<BalancerInterface> trialSteps;
		BalanceData balanceData;
		/// <summary>
		/// Current step; the navigation handlers keep it matching the type of the last page in
		/// trialSteps.
		/// </summary>
		TrialStep trialStep;
		/// <summary>
		/// Toggled by btn_Click; true between a Measure and the matching Stop on the current page.
		/// </summary>
		bool isMeasure;

        private bool readOnly = false;
        /// <summary>
        /// Dereferenced without a null check when measurement stops, so it must be assigned before
        /// btn is used to stop a measurement.
        /// </summary>
        public OutPutParam m_OutPutParam;
        #endregion
        #region 事件
        /// <summary>
        /// ResetStyle runs twice: on first load trialSteps is still null, so the first call styles
        /// only the panel, and the last call also reaches the setup page that ReTrial has just
        /// created. Data is reset before ReTrial so that the new setup page sees fresh values, and
        /// handlers are registered before SetUnit copies the current units.
        /// </summary>
        void MainPanel_Loaded(object sender, RoutedEventArgs e)
		{
			ResetStyle(Param);
			balanceData.Reset();
			ReTrial();
			BindContent();
			RegisterSignal();
			SetUnit();
			SetOutputEnable();
			ResetStyle(Param);
		}

		/// <summary>
		/// Shared Loaded handler for every page, so that a page's own visual children, which exist
		/// only once it is loaded, are restyled by the tree walk in ResetStyle.
		/// </summary>
		private void Step_Loaded(object sender, RoutedEventArgs e)
		{
			ResetStyle(Param);
		}

		/// <summary>
		/// Commands from the host by name; an unknown name does nothing. The title after ReadData
		/// changes only when a file really loaded, and a report can only be written from the verify
		/// step once Complete is enabled.
		/// </summary>
		public void ButtonEvent(string eventName)
		{
			switch (eventName)
			{
				case "Restart":
					{
						balanceData.Reset();
						ReTrial();
						txtTitle.Text = ObdeVio.MultiLanguage.GetText(3201);
					}
					break;
				case "ReadData":
					{
                        if (LoadData())
                        {
                            txtTitle.Text = ObdeVio.MultiLanguage.GetText(3202);
                        }                       
					}
					break;
				case "OutputReport":
					{
                        if (trialStep == TrialStep.BalanceVerify && btnComplete.IsEnabled)
                        {
                            // The chosen path is passed to OutputReport.
                            FenbeVel.WpfUtil.SaveFile(3286, "", OutputReport, 4066, true);     
                        }
					}
					break;
			}
		}

		/// <summary>
		/// At this point the setup page is the only entry, so validating the last page validates
		/// the setup. The layout switches from the setup view to the measurement view, and then
		/// PreMeasure is pushed.
		/// </summary>
		private void btnStart_Click(object sender, RoutedEventArgs e)
		{
			if (!trialSteps[trialSteps.Count - 1].Validate())
				return;

			tbPartInfo.Visibility = Visibility.Collapsed;
			panelStep.Visibility = Visibility.Visible;
            panelOperate.Visibility = Visibility.Visible;
			imgSuface.Visibility = Visibility.Collapsed;
			stkpPreReferUI.Visibility = Visibility.Visible;
            m_TableGrid.Visibility = Visibility.Visible;
			gbRightTop.Header = ObdeVio.MultiLanguage.GetText(3232);
			btnStart.Visibility = Visibility.Collapsed;
            // With IsEffeictCoeif set, btnNextStep skips both plus-weight steps, so their radio
            // buttons are hidden; otherwise the second one is shown only for two surfaces, and for
            // other counts it keeps the visibility set by SurfaceChanged.
            if (balanceData.FirstSetup.IsEffeictCoeif)
            {
                rbStepPlusWeight1.Visibility = Visibility.Collapsed;
                rbStepPlusWeight2.Visibility = Visibility.Collapsed;
            }
            else
            {
                rbStepPlusWeight1.Visibility = Visibility.Visible;
                if (2 == balanceData.FirstSetup.BalanceCount)
                    rbStepPlusWeight2.Visibility = Visibility.Visible;
            }

			LoadPreMeasure();
		}
        #region 键盘按键事件处理
        /// <summary>
        /// While ReadOnly is true, every key except Delete is marked handled in this tunnelling
        /// phase, so child controls never receive it; Delete always passes through.
        /// </summary>
        void MainPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete)
                e.Handled = this.ReadOnly;
        }
        #endregion
        #endregion
        #region Public method

        /// <summary>
        /// The algorithm is deleted and the handlers are removed while balanceData and QueryControl
        /// are still set, because both calls read them; only after that are the references cleared.
        /// </summary>
        public void Dispose()
        {
            if (BalanceHelper.BalancerGroup != null)
                BalanceHelper.BalancerGroup.DeleteOrderAlgorithm(balanceData.AlgName);
            UnregisterSignal();
            Query = null;
            QueryControl = null;
            BalanceData.RemoveBalanceData(this);
            balanceData.Reset();
            balanceData = null;
            if (trialSteps != null)
            {
                trialSteps.Clear();
                trialSteps = null;
            }
        }

        #endregion
        #region Private method
        /// <summary>
        /// Compares the changed signal's serial number with the three configured ones and takes the
        /// first match; the new unit is copied into all four data sets so that they show the same
        /// unit. A serial number that matches none of them changes nothing, and the null check
        /// covers calls made after Dispose has cleared balanceData.
        /// </summary>
        private void UnitChanged(object sender, SignalInfoChangeEventArgs e)
        {
            if (balanceData != null)
            {
                string serialNumber = e.datachangesignal.GetSerialNumber();
                if (serialNumber == balanceData.FirstSetup.CanSpeedSignalSerial)
                {
                    balanceData.InitData.CanUnit = e.datachangesignal.GetUnit();
                    balanceData.CurrentData.CanUnit = balanceData.InitData.CanUnit;
                    balanceData.Weight1.CanUnit = balanceData.InitData.CanUnit;
                    balanceData.Weight2.CanUnit = balanceData.InitData.CanUnit;
                }
                else if (serialNumber == balanceData.FirstSetup.TimeSerialSignal1Serial)
                {
                    balanceData.InitData.TimeUnit1 = e.datachangesignal.GetUnit();
                    balanceData.CurrentData.TimeUnit1 = balanceData.InitData.TimeUnit1;
                    balanceData.Weight1.TimeUnit1 = balanceData.InitData.TimeUnit1;
                    balanceData.Weight2.TimeUnit1 = balanceData.InitData.TimeUnit1;
                }
                else if (serialNumber == balanceData.FirstSetup.TimeSerialSignal2Serial)
                {
                    balanceData.InitData.TimeUnit2 = e.datachangesignal.GetUnit();
                    balanceData.CurrentData.TimeUnit2 = balanceData.InitData.TimeUnit2;
                    balanceData.Weight1.TimeUnit2 = balanceData.InitData.TimeUnit2;
                    balanceData.Weight2.TimeUnit2 = balanceData.InitData.TimeUnit2;
                }
            }
        }

		/// <summary>
		/// Also called directly from ReTrial with null arguments. Any BalanceCount other than 2,
		/// including 0, gets the one-surface layout. SetUnit runs last because a change in setup
		/// can change which signals are configured.
		/// </summary>
		private void SurfaceChanged(object sender, RoutedEventArgs a)
		{
            switch (balanceData.FirstSetup.BalanceCount) 
            { 
                case 1:
                default:
                    if (ObdeVio.MultiLanguage.LanguageType == "chinese")
                    {
                        imgSuface.Fill = Resources["OneSurfaceImage"] as ImageBrush;
                    }
                    else
                    {
                        imgSuface.Fill = Resources["OneSurfaceImage_engilsh"] as ImageBrush;
                    }
                    rbStepPlusWeight2.Visibility = Visibility.Collapsed;
                    tbPreTwoSurface.Visibility = Visibility.Collapsed;
                    tbTwoSurface.Visibility = Visibility.Collapsed;
                    gbTwoSurfaceTable.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    if (ObdeVio.MultiLanguage.LanguageType == "chinese")
                    {
                        imgSuface.Fill = Resources["TwoSurfaceImage"] as ImageBrush;
                    }
                    else
                    {
                        imgSuface.Fill = Resources["TwoSurfaceImage_english"] as ImageBrush;
                    }
                    tbPreTwoSurface.Visibility = Visibility.Visible;
                    rbStepPlusWeight2.Visibility = Visibility.Visible;
                    tbTwoSurface.Visibility = Visibility.Visible;
                    gbTwoSurfaceTable.Visibility = Visibility.Visible;
                    break;
            }
            SetUnit();
		}
        #region Button事件处理
        /// <summary>
        /// Pops the current page without calling Stop on it, moves trialStep back one step and sets
        /// the matching radio button and header, then shows the new last page. The back target from
        /// CalPlusWeight mirrors btnNextStep: PreMeasure when IsEffeictCoeif is set, otherwise
        /// PlusWeight2 for two surfaces or PlusWeight1 for any other count.
        /// </summary>
        private void btnPreStep_Click(object sender, RoutedEventArgs e)
		{
			btnNextStep.IsEnabled = true;
            btnComplete.Visibility = Visibility.Collapsed;
			trialSteps.RemoveAt(trialSteps.Count - 1);
			switch (trialStep)
			{
				case TrialStep.Setup:
					break;
				case TrialStep.PreMeasure:
                    trialStep = TrialStep.Setup;
                    gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3266);
                    // Going back to Setup restores the same layout that ReTrial sets up.
                    FenbeVel.CtrlExtFun.SetControlVisible(true, tbPartInfo, btnStart, imgSuface);
                    FenbeVel.CtrlExtFun.SetControlVisible(false, stkpPreReferUI, panelOperate, panelStep, m_TableGrid);
					break;
				case TrialStep.PlusWeight1:
                    trialStep = TrialStep.PreMeasure;
                    rbStepPre.IsChecked = true;
                    gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3222);
					break;
				case TrialStep.PlusWeight2:
					trialStep = TrialStep.PlusWeight1;
					rbStepPlusWeight1.IsChecked = true;
					gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3223);
					break;
				case TrialStep.CalPlusWeight:
					if (balanceData.FirstSetup.IsEffeictCoeif)
					{
                        rbStepPre.IsChecked = true;
                        trialStep = TrialStep.PreMeasure;
                        gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3222);
					}
                    else
                    {
						switch (balanceData.FirstSetup.BalanceCount)
						{
							case 2:
								rbStepPlusWeight2.IsChecked = true;
								trialStep = TrialStep.PlusWeight2;
								gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3224);
								break;
							default:
								rbStepPlusWeight1.IsChecked = true;
								trialStep = TrialStep.PlusWeight1;
								gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3223);
								break;
						}
                    }
					break;
				case TrialStep.BalanceVerify:
					rbSetupCalPlusWeight.IsChecked = true;
                    gbRightMiddle.Visibility = Visibility.Visible; 
                    trialStep = TrialStep.CalPlusWeight;
                    // btn is hidden again to match the state that LoadCalPlusWeight leaves for
                    // real-time data.
                    FenbeVel.CtrlExtFun.SetControlVisible(false, btn);
                    gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3225);
					break;
				default:
					break;
			}
			SetOutputEnable();
			// When the popped page was CalPlusWeight, its Unloaded handler makes btn visible again
			// and enables Next once the page leaves the tree.
			gbMainContent.Content = trialSteps.LastOrDefault();
		}

		/// <summary>
		/// The current page must validate before moving on. Forward order: Setup→PreMeasure,
		/// PreMeasure→PlusWeight1 (or straight to CalPlusWeight when IsEffeictCoeif is set),
		/// PlusWeight1→PlusWeight2 for two surfaces (otherwise CalPlusWeight),
		/// PlusWeight2→CalPlusWeight, CalPlusWeight→BalanceVerify. BalanceVerify has no next step.
		/// </summary>
		private void btnNextStep_Click(object sender, RoutedEventArgs e)
		{
			if (!trialSteps[trialSteps.Count - 1].Validate())
			{
                return;
			}
            btnPreStep.IsEnabled = true;
            btnComplete.Visibility = Visibility.Collapsed;
            TrialStep step = trialStep;
			switch (step)
			{
				case TrialStep.PlusWeight2: LoadCalPlusWeight(); break;
				case TrialStep.CalPlusWeight: LoadBalanceVerify(); break;
                case TrialStep.Setup: LoadPreMeasure(); break;
                case TrialStep.PreMeasure:
                    if (balanceData.FirstSetup.IsEffeictCoeif)
                    {
                        LoadCalPlusWeight();
                        break; 
                    }
                    LoadPlusWeight1();
					break;
				case TrialStep.PlusWeight1:
                    { 
						int plusCount = balanceData.FirstSetup.BalanceCount;
                        switch (plusCount)
                        { 
                            case 2:
                                LoadPlusWeight2();
                                break;
                            default:
                                LoadCalPlusWeight();
                                break;
                        }
                    }
					break;
				default:
					break;
			}
			SetOutputEnable();
		}

		/// <summary>
		/// The first click starts measuring and locks navigation; the second stops it, optionally
		/// logs results, and unlocks navigation. Example: isMeasure goes false→true, so Pause(name,
		/// false) resumes the algorithm; the next click makes it true→false and pauses it.
		/// </summary>
		private void btn_Click(object sender, RoutedEventArgs e)
		{
			if (trialSteps.Count <= 0 || trialSteps[trialSteps.Count - 1] == null)
				return;
			isMeasure = !isMeasure;
			if (isMeasure)
			{
                btn.Content = ObdeVio.MultiLanguage.GetText(3267);
                trialSteps[trialSteps.Count - 1].Measure();
				if (trialSteps[trialSteps.Count - 1] is PreMeasure)
				{
					FenbeVel.CtrlExtFun.SetControlEnable(false, btnNextStep, btnPreStep);
				}
				else if (trialSteps[trialSteps.Count - 1] is PlusWeight)
				{
					FenbeVel.CtrlExtFun.SetControlEnable(false, btnNextStep, btnPreStep);
				}
				else if (trialSteps[trialSteps.Count - 1] is BalanceVerify)
				{
					FenbeVel.CtrlExtFun.SetControlEnable(false, btnNextStep, btnPreStep, btnComplete);
				}
			}
			else
			{
				trialSteps[trialSteps.Count - 1].Stop();
				btn.Content = ObdeVio.MultiLanguage.GetText(3220);
                // Only the newest row of each surface's result list is appended, and a surface
                // with no results is skipped.
                if (m_OutPutParam.IsOutPutToTxt)
                {
                    if (balanceData.InitData.m_Surface1Results.Count > 0)
                    {
                        WpfResult result = balanceData.InitData.m_Surface1Results[balanceData.InitData.m_Surface1Results.Count - 1];
                        m_OutPutParam.WriteToTxt("Surface1.txt", result.TongPingValue, result.Amp1X, result.Phase1X, result.Amp2X, result.Phase2X, result.RenneliaValue, true);
                    }
                    if (balanceData.InitData.m_Surface2Results.Count > 0)
                    {
                        WpfResult result = balanceData.InitData.m_Surface2Results[balanceData.InitData.m_Surface2Results.Count - 1];
                        m_OutPutParam.WriteToTxt("Surface2.txt", result.TongPingValue, result.Amp1X, result.Phase1X, result.Amp2X, result.Phase2X, result.RenneliaValue, true);
                    }
                }
				if (trialSteps[trialSteps.Count - 1] is PreMeasure)
				{
					FenbeVel.CtrlExtFun.SetControlEnable(true, btnNextStep, btnPreStep);
				}
				else if (trialSteps[trialSteps.Count - 1] is PlusWeight)
				{
					FenbeVel.CtrlExtFun.SetControlEnable(true, btnNextStep, btnPreStep);
				}
				else if (trialSteps[trialSteps.Count - 1] is BalanceVerify)
				{
					// Next stays disabled on the verify page because it is the last step; Complete
					// becomes usable only after a measurement stops here.
					FenbeVel.CtrlExtFun.SetControlEnable(true, btnPreStep, btnComplete);
				}
			}
			if (BalanceHelper.BalancerGroup != null)
				BalanceHelper.BalancerGroup.Pause(balanceData.AlgName, !isMeasure);
			SetOutputEnable();
			ResetStyle(Param);
		}

		/// <summary>
		/// The negated comparison also rejects NaN: NaN &gt; 0f is false, so the method returns.
		/// Otherwise the user confirms and the data is saved through Save.
		/// </summary>
		private void btnComplete_Click(object sender, RoutedEventArgs e)
		{
			if (!(balanceData.CurrentData.CanSpeed1 > 0f))
				return;
			if (!DHMsgBox.Show(ObdeVio.MultiLanguage.GetText(3268), DHMsgBoxIcon.Question, null, false, 9))
				return;
            FenbeVel.WpfUtil.SaveFile(3284, "", Save, 4066, false);
		}
		#endregion
		private void BindContent()
		{
			// A data set with no name gets the current time as its name, and that name is what
			// Pause and DeleteOrderAlgorithm use.
			if (string.IsNullOrEmpty(balanceData.AlgName))
			{
				balanceData.AlgName = DateTime.Now.ToLongTimeString();
				AlgName = balanceData.AlgName;
			}

			stkpPreReferUI.DataContext = balanceData.InitData;
			stkpReferUI.DataContext = balanceData.CurrentData;

			m_OneSurfaceDataGrid.ItemsSource = balanceData.InitData.m_Surface1Results;
            m_TwoSurfaceDataGrid.ItemsSource = balanceData.InitData.m_Surface2Results;
		}
		
        /// <summary>
        /// Builds flat groups of three entries: a label, then the initial value, then the current
        /// value, for speed, amplitude 1 and phase 1. For BalanceCount 2 the amplitude and phase of
        /// surface 2 are added, giving 18 entries instead of 9.
        /// </summary>
        private ObdeVio.StrList GetOutputString()
        {
            ObdeVio.StrList content = new ObdeVio.StrList();
            content.Add(string.Format(ObdeVio.MultiLanguage.GetText(3277), balanceData.InitData.CanUnit));
            content.Add(balanceData.InitData.CanSpeed1.ToString());
            content.Add(balanceData.CurrentData.CanSpeed1.ToString());
            content.Add(string.Format(ObdeVio.MultiLanguage.GetText(3278), "1", balanceData.InitData.TimeUnit1));
            content.Add(balanceData.InitData.Amp1.ToString());
            content.Add(balanceData.CurrentData.Amp1.ToString());
			content.Add(string.Format(ObdeVio.MultiLanguage.GetText(3279), "1"));
            content.Add(balanceData.InitData.Phase1.ToString());
            content.Add(balanceData.CurrentData.Phase1.ToString());
            if (2 == balanceData.FirstSetup.BalanceCount)
            {
                content.Add(string.Format(ObdeVio.MultiLanguage.GetText(3278), "2", balanceData.InitData.TimeUnit2));
                content.Add(balanceData.InitData.Amp2.ToString());
                content.Add(balanceData.CurrentData.Amp2.ToString());
                content.Add(string.Format(ObdeVio.MultiLanguage.GetText(3279), "2"));
                content.Add(balanceData.InitData.Phase2.ToString());
                content.Add(balanceData.CurrentData.Phase2.ToString());
            }
            return content;
        }

        /// <summary>
        /// Initial bitmaps come before current ones: two surfaces give Init1, Init2, Current1,
        /// Current2, and one surface gives Init1, Current1.
        /// </summary>
        private List<System.Drawing.Bitmap> GetOutputBitmap()
        {
            List<System.Drawing.Bitmap> Bitmap = new List<System.Drawing.Bitmap>();
           
            Bitmap.Add(balanceData.InitData.Order1Bitmap);
            if (2 == balanceData.FirstSetup.BalanceCount)
                Bitmap.Add(balanceData.InitData.Order2Bitmap);
            Bitmap.Add(balanceData.CurrentData.Order1Bitmap);
            if (2 == balanceData.FirstSetup.BalanceCount)
                Bitmap.Add(balanceData.CurrentData.Order2Bitmap);
            return Bitmap;
        }

        /// <summary>
        /// Copies the embedded .docx template to the chosen path, and then fills that file with the
        /// strings and bitmaps.
        /// </summary>
        private void OutputReport(string fileName)
        {
			ObdeVio.Utility.CreateFileFromResource(this.GetType(), "ViewControl.Source.Model.BalancerReport.docx", fileName);
            MSOffice.MSWord.BalancerReport(fileName, null, this.GetOutputString(), this.GetOutputBitmap());
        }

		/// <summary>
		/// Stops the current page if there is one, empties the stack and pushes a new setup page as
		/// its only entry. SurfaceChanged is called directly so that the image and visibility match
		/// the current BalanceCount before the user changes anything, and isMeasure is reset so
		/// that the next btn click starts a measurement.
		/// </summary>
		private void ReTrial()
		{
			if (trialSteps == null)
			{
                trialSteps = new List<BalancerInterface>();               
			}
			else
			{
				if (trialSteps.Count > 0)
					trialSteps[trialSteps.Count - 1].Stop();
				trialSteps.Clear();
			}
			SetupPanel setup = new SetupPanel(balanceData, QueryControl, Query);
			setup.Loaded += Step_Loaded;
			setup.SurfaceChanged += SurfaceChanged;
			SurfaceChanged(this, null);
			btn.Content = ObdeVio.MultiLanguage.GetText(3220);
			FenbeVel.CtrlExtFun.SetControlVisible(true, tbPartInfo, imgSuface, btnStart);
			FenbeVel.CtrlExtFun.SetControlVisible(false, panelStep, panelOperate, stkpPreReferUI, gbRightMiddle, m_TableGrid);
			gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3204);
			gbMainContent.Content = setup;
			gbRightMiddle.Header = ObdeVio.MultiLanguage.GetText(3226);
			isMeasure = false;
			trialStep = TrialStep.Setup;
			trialSteps.Add(setup);
			SetOutputEnable();
		}

		/// <summary>
		/// A null speed-signal list returns before the serial signals are subscribed; the serial
		/// list itself is used without a null check.
		/// </summary>
		private void RegisterSignal()
        {
            List<Signal> ls = BalanceHelper.GetCanSpeedSignal(QueryControl);
            if (ls == null)
                return;
            for (int i = 0; i < ls.Count; i++)
            {
                ls[i].EventUnitChanged += UnitChanged;
            }
            ls = BalanceHelper.GetSerialSignal(QueryControl);
            for (int i = 0; i < ls.Count; i++)
            {
                ls[i].EventUnitChanged += UnitChanged;
            }
		}

        /// <summary>
        /// A configured signal that is null leaves the units it would set as they were.
        /// </summary>
        private void SetUnit()
        {
            Signal speed = balanceData.FirstSetup.CanSpeedSignal;
            if (speed != null)
            {
                balanceData.InitData.CanUnit = speed.GetUnit();
                balanceData.CurrentData.CanUnit = balanceData.InitData.CanUnit;
                balanceData.Weight1.CanUnit = balanceData.InitData.CanUnit;
                balanceData.Weight2.CanUnit = balanceData.InitData.CanUnit;
            }

            speed = balanceData.FirstSetup.TimeSerialSignal1;
            if (speed != null)
            {
                balanceData.InitData.TimeUnit1 = speed.GetUnit();
                balanceData.CurrentData.TimeUnit1 = balanceData.InitData.TimeUnit1;
                balanceData.Weight1.TimeUnit1 = balanceData.InitData.TimeUnit1;
                balanceData.Weight2.TimeUnit1 = balanceData.InitData.TimeUnit1;
            }
            speed = balanceData.FirstSetup.TimeSerialSignal2;
            if (speed != null)
            {
                balanceData.InitData.TimeUnit2 = speed.GetUnit();
                balanceData.CurrentData.TimeUnit2 = balanceData.InitData.TimeUnit2;
                balanceData.Weight1.TimeUnit2 = balanceData.InitData.TimeUnit2;
                balanceData.Weight2.TimeUnit2 = balanceData.InitData.TimeUnit2;
            }
        }

		/// <summary>
		/// Mirrors RegisterSignal; removal only works if QueryControl returns the same signal
		/// objects it returned then.
		/// </summary>
		private void UnregisterSignal()
        {
            List<Signal> ls = BalanceHelper.GetCanSpeedSignal(QueryControl);
            if (ls == null)
                return;
            for (int i = 0; i < ls.Count; i++)
            {
                ls[i].EventUnitChanged -= UnitChanged;
            }
            ls = BalanceHelper.GetSerialSignal(QueryControl);
            for (int i = 0; i < ls.Count; i++)
            {
                ls[i].EventUnitChanged -= UnitChanged;
            }
		}

        /// <summary>
        /// Shows or hides the overlay rectangle; key blocking is done separately in
        /// MainPanel_PreviewKeyDown.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
				readOnly = value;

				if (value)
				{
					rectReadOnly.Visibility = Visibility.Visible;
				}
				else
				{
					rectReadOnly.Visibility = Visibility.Collapsed;
				}
            }
        }

        /// <summary>
        /// The lambda captures loaded, and the flag is read as soon as OpenFile returns, so only a
        /// callback that ran by then and found a BalanceMain node makes the method return true. A
        /// successful load rebuilds the wizard from the setup page.
        /// </summary>
        private bool LoadData()
		{
            bool loaded = false;
            FenbeVel.WpfUtil.OpenFile(3284, "", (string fileName) =>
            {
                XmlNode node = ObdeVio.Utility.GetXmlNode(fileName, "BalanceMain");
                if (node != null)
                {
                    this.balanceData.Load(node);
                    ReTrial();
                    loaded = true;
                }
            }, 0);
            return loaded;
		}

		/// <summary>
		/// Writes under the root name BalanceMain, which is the node LoadData looks for, so saved
		/// files can be read back.
		/// </summary>
		private void Save(string fileName)
		{
			XmlElement node = null;
			XmlDocument doc = ObdeVio.Utility.NewXmlDoc("BalanceMain", out node);
			balanceData.Save(node);
            doc.Save(fileName);
			doc = null;
			node = null;
		}

		/// <summary>
		/// With real-time data Next starts disabled and is enabled again when a measurement stops;
		/// otherwise the measure button is disabled and Next is enabled at once.
		/// </summary>
		private void LoadPreMeasure()
		{
			trialStep = TrialStep.PreMeasure;
			rbStepPre.IsChecked = true;
			btnNextStep.IsEnabled = false;

			PreMeasure step = new PreMeasure(balanceData, QueryControl, m_OutPutParam);
			step.SetStyleParam(Param);
			gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3222);
			step.Loaded += Step_Loaded;
			gbMainContent.Content = step;
			trialSteps.Add(step);

			if (balanceData.IsRealTimeData)
			{    
                FenbeVel.CtrlExtFun.SetControlEnable(false, btnNextStep);
                FenbeVel.CtrlExtFun.SetControlEnable(true, btnPreStep, btn);
			}
			else
			{
				btn.IsEnabled = false;
				FenbeVel.CtrlExtFun.SetControlEnable(true, btnNextStep);
			}
			if (btnComplete.Visibility == Visibility.Visible)
			{
				btnComplete.Visibility = Visibility.Collapsed;
			}
		}

		private void LoadPlusWeight1()
		{
			trialStep = TrialStep.PlusWeight1;
			rbStepPlusWeight1.IsChecked = true;
			// Index 0 here, where LoadPlusWeight2 passes 1.
			PlusWeight step = new PlusWeight(this.balanceData, 0);
			gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3223);
			step.Loaded += Step_Loaded;
			gbMainContent.Content = step;
			trialSteps.Add(step);
			this.SetPlusWeigh();
			ResetStyle(Param);
		}

		private void LoadPlusWeight2()
		{
			trialStep = TrialStep.PlusWeight2;
			rbStepPlusWeight2.IsChecked = true;
			PlusWeight step = new PlusWeight(this.balanceData, 1);
			gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3224);
			step.Loaded += Step_Loaded;
			gbMainContent.Content = step;
			trialSteps.Add(step);
			this.SetPlusWeigh();
			ResetStyle(Param);
		}

		/// <summary>
		/// Same enabling rule as LoadPreMeasure: with real-time data the user must measure before
		/// Next is enabled; otherwise Next is enabled straight away.
		/// </summary>
		private void SetPlusWeigh()
		{
            if (balanceData.IsRealTimeData)
            {
				FenbeVel.CtrlExtFun.SetControlEnable(true, btn, btnPreStep);
                FenbeVel.CtrlExtFun.SetControlEnable(false, btnNextStep);
            }
            else
            {
                btn.IsEnabled = false;
                FenbeVel.CtrlExtFun.SetControlEnable(true, btnNextStep);
            }

            if (btnComplete.Visibility == Visibility.Visible)
                btnComplete.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// The page raises CalButtonEvent with a bool as sender, and that bool enables or disables
		/// Next. With real-time data Next stays off until that event and btn is hidden. The
		/// Unloaded handler shows btn and enables Next again when the page is replaced.
		/// </summary>
		private void LoadCalPlusWeight()
		{
			trialStep = TrialStep.CalPlusWeight;
			rbSetupCalPlusWeight.IsChecked = true;
			CalPlusWeight step = new CalPlusWeight(this.balanceData);
			step.CalButtonEvent += delegate(object s, EventArgs e)
				{ FenbeVel.CtrlExtFun.SetControlEnable((bool)s, btnNextStep); };
			step.Unloaded += delegate(object s, RoutedEventArgs e)
			{
				FenbeVel.CtrlExtFun.SetControlVisible(true, this.btn);
				FenbeVel.CtrlExtFun.SetControlEnable(true, this.btnNextStep);
			};
			step.Loaded += Step_Loaded;
			trialSteps.Add(step);

			if (balanceData.IsRealTimeData)
			{
                FenbeVel.CtrlExtFun.SetControlEnable(false, btnNextStep);
                FenbeVel.CtrlExtFun.SetControlVisible(false, btn);
			}
			else
			{
				btn.IsEnabled = false;
                FenbeVel.CtrlExtFun.SetControlEnable(true, btnNextStep);
			}
			gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3225);
			gbMainContent.Content = step;
			ResetStyle(Param);
		}

		/// <summary>
		/// Last step. With real-time data Complete is shown but disabled until a measurement stops;
		/// without it, both the measure button and Complete are hidden and disabled. Unloaded
		/// collapses gbRightMiddle.
		/// </summary>
		private void LoadBalanceVerify()
		{
			trialStep = TrialStep.BalanceVerify;
			rbSetupBalanceVerify.IsChecked = true;
			BalanceVerify s = new BalanceVerify(this.balanceData);
			s.SetStyleParam(Param);
			s.Unloaded += delegate(object s_u, RoutedEventArgs e)
			{
				this.gbRightMiddle.Visibility = Visibility.Collapsed;
			};
			s.Loaded += Step_Loaded;
			s.balanceData = balanceData;
			trialSteps.Add(s);
			gbMainContent.Header = ObdeVio.MultiLanguage.GetText(3226);
			gbMainContent.Content = s;

			if (balanceData.IsRealTimeData)
			{
				FenbeVel.CtrlExtFun.SetControlEnable(true, btn, btnPreStep);
                FenbeVel.CtrlExtFun.SetControlEnable(false, btnNextStep, btnComplete);
                FenbeVel.CtrlExtFun.SetControlVisible(true, btnComplete);
			}
			else
			{
                FenbeVel.CtrlExtFun.SetControlEnable(false, btn, btnNextStep);
                FenbeVel.CtrlExtFun.SetControlVisible(false, btnComplete);
			}
		}

		/// <summary>
		/// Reports to the host whether saving or output is available right now.
		/// </summary>
		private void SetOutputEnable()
		{
			if (OutputEnable != null)
				OutputEnable(btnComplete.Visibility == Visibility.Visible && btnComplete.IsEnabled);
		}

		/// <summary>
		/// A null param leaves everything unchanged. The panel's background and foreground are set
		/// and its visual tree is walked, and then only the current page receives the parameters,
		/// since the other pages on the stack are not displayed.
		/// </summary>
		public void ResetStyle(Display.StyleParamter param)
		{
            if (param == null)
                return;
            Param = param;
            this.Background = FenbeVel.ElriTix.GetColorBrush(param.ClrChartPanel);
            SolidColorBrush Brush = FenbeVel.ElriTix.GetColorBrush(param.ClrXAxis);
			this.ResetForeground(this, Brush);
			this.SetValue(Control.ForegroundProperty, Brush);
            if (trialSteps == null)
                return;
            if (trialSteps.Count <= 0)
                return;
			trialSteps[trialSteps.Count - 1].SetStyleParam(param);
		}

		/// <summary>
		/// Recursive walk of the visual tree. TextBox, ComboBox, Button and the cbLevel CheckBox
		/// get black; other TextBlocks, CheckBoxes and RadioButtons get fontBrush. TextBlocks
		/// tagged Special and the five step radio buttons keep their own brush. Types handled with
		/// continue are not walked further, so text inside them follows their brush; Popups are
		/// skipped entirely.
		/// </summary>
		private void ResetForeground(DependencyObject reference, SolidColorBrush fontBrush)
		{
			SolidColorBrush b = System.Windows.Media.Brushes.Black;
			int count = VisualTreeHelper.GetChildrenCount(reference);
			for (int i = 0; i < count; i++)
			{
				DependencyObject obj2 = VisualTreeHelper.GetChild(reference, i);
				if (obj2 is System.Windows.Controls.TextBox)
				{
					(obj2 as System.Windows.Controls.TextBox).Foreground = b;
					continue;
				}
                if (obj2 is System.Windows.Controls.TextBlock)
                {
                    TextBlock textBlock = obj2 as System.Windows.Controls.TextBlock;
                    if (textBlock.Tag != null)
                    {
                        if (textBlock.Tag.ToString() == SpecialTextBlock)
                            continue;
                    }
                    textBlock.Foreground = fontBrush;
                    continue;
                }
				if (obj2 is System.Windows.Controls.CheckBox)
				{
					CheckBox check = obj2 as CheckBox;
					check.Foreground = fontBrush;
					if (check.Name == "cbLevel")
						check.Foreground = b;
					continue;
				}
				if (obj2 is System.Windows.Controls.ComboBox)
				{
					(obj2 as System.Windows.Controls.ComboBox).Foreground = b;
					continue;
				}
				if (obj2 is System.Windows.Controls.Button)
				{
					(obj2 as System.Windows.Controls.Button).Foreground = b;
					continue;
				}
				if (obj2 is System.Windows.Controls.RadioButton)
				{
					RadioButton radio = obj2 as RadioButton;
					if (radio.Name == "rbStepPre" || radio.Name == "rbStepPlusWeight1"
						|| radio.Name == "rbStepPlusWeight2" || radio.Name == "rbSetupCalPlusWeight"
						|| radio.Name == "rbSetupBalanceVerify")
						continue;
					radio.Foreground = fontBrush;
					continue;
				}
				if (obj2 is GeometryCutline)
				{
					(obj2 as GeometryCutline).Color = Param;
					continue;
				}

				if (obj2 is System.Windows.Controls.Primitives.Popup)
					continue;

				// Grids take the panel's background and, unlike the types above, are walked into.
				if (obj2 is System.Windows.Controls.Grid)
					(obj2 as System.Windows.Controls.Grid).Background = this.Background;
                
				ResetForeground(obj2, fontBrush);
			}
		}
        #endregion
	}
}
