/*
 * Edits the parameters of a cepstrum group (window type, analysis block size and three flags) and
 * which source signals get an algorithm, and previews the resulting destination signal. Init must
 * run before the window is used: it snapshots the parameters, fills the controls, sets up the
 * signal list, then attaches the control handlers and refreshes. ShowOutPut is the shared refresh
 * path: it resolves the destination signal for the selected source through GetDesSignal and
 * SignalIndex, previews it and updates the paging buttons. IsNeedSet and SetGroupParam are meant
 * for closing time, and Dispose removes the subscriptions made here.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using ObdeVio;
using FenbeVel;
using PreviewControl;
using System.Windows.Controls.Primitives;

namespace Algorithm
{
  /// <summary>
  /// cepstrumwindow.xaml 的交互逻辑
  /// </summary>
  public partial class CepstrumWindow : Window, IDisposable, IMath
  {
    /// <summary>
    /// The drag and paging handlers attached here are detached again in Dispose.
    /// </summary>
    public CepstrumWindow()
    {
      InitializeComponent();
      this.MouseLeftButtonDown += this.FallWindow_MouseLeftButtonDown;
      mathLeftView.btnpre.Click += btnpre_Click;
      mathLeftView.btnback.Click += btnback_Click;
    }

    /// <summary>
    /// Zero-based position within the destination signals of the selected source. The paging
    /// buttons move it, ShowOutPut raises negatives to 0 and GetDesSignal lowers values past the
    /// end to the last index.
    /// </summary>
    int SignalIndex = 0;
    CepstrumGroup m_CepstrumGroup = null;

    /// <summary>
    /// 用于比较参数是否发生变化，以便在窗口点击关闭时，判断是否需要运算
    /// </summary>
    CepstrumAlgParam m_CloneParam = null;
    ILookupSignal m_ilookupSignal = null;

    /// <summary>
    /// Backing field of CurDesSignal; while it is non-null the window listens to its
    /// EventBaseChanged.
    /// </summary>
    Signal m_CurSignal = null;

    /// <summary>
    /// 是否考虑链接信号之间的影响
    /// </summary>
    bool m_IsConsiderLink = true;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Dispose()
    {
      // Also drops the EventBaseChanged subscription of the current destination signal, so the
      // signal does not keep calling back into a disposed window.
      dhPreview.Dispose();
      DelEvent();
      if (m_CurSignal != null)
        m_CurSignal.EventBaseChanged -= this.EventSignalInfoChangeByOtherPath;
      this.MouseLeftButtonDown -= this.FallWindow_MouseLeftButtonDown;
      mathLeftView.btnpre.Click -= btnpre_Click;
      mathLeftView.btnback.Click -= btnback_Click;
      this.mathLeftView.Dispose();
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void btnpre_Click(object sender, RoutedEventArgs e)
    {
      // Can go below zero here; ShowOutPut clamps it back to 0.
      SignalIndex--;
      ShowOutPut();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void btnback_Click(object sender, RoutedEventArgs e)
    {
      SignalIndex++;
      ShowOutPut();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init(Group _CepstrumGroup, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
    {
      // Handlers are detached first so that setting the combo boxes below does not write back into
      // the group, and so that a repeated Init does not subscribe twice.
      DelEvent();
      m_IsConsiderLink = isConsiderLink;
      m_ilookupSignal = _ilookupSignal;
      m_CepstrumGroup = _CepstrumGroup as CepstrumGroup;
      // Snapshot taken before any edit in this window; IsNeedSet compares against it.
      m_CloneParam = m_CepstrumGroup.m_algParam.Clone();
      dhPreview.SetGroup(_CepstrumGroup);
      comAnalysisCount.Text = m_CepstrumGroup.GetAnalysisBlockSize().ToString();
      // The enum value is used as the item index, and uiWindowType_SelectionChanged casts the
      // index back, so the combo item order must follow the WIN_TYPE numeric values.
      uiWindowType.SelectedIndex = (int)m_CepstrumGroup.GetWindowType();

      ckAmpl.IsChecked = m_CepstrumGroup.m_algParam.m_duplicate;
      ckReal.IsChecked = m_CepstrumGroup.m_algParam.m_fact;
      ckReAmpl.IsChecked = m_CepstrumGroup.m_algParam.m_iduplicate;

      InitializeSignal();
      AddEvent();
      ShowOutPut();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeSignal()
    {
      // The validation object gets GetDesSignal as a delegate and can ask for the current
      // destination signal.
      SignalValidation validation = new SignalValidation(m_CepstrumGroup);
      validation.m_GetDesSignal = new GetDesSignal(GetDesSignal);
      mathLeftView.InitSignals(m_CepstrumGroup, m_ilookupSignal, validation, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);
      // Removing before adding leaves exactly one subscription per event even when Init is called
      // more than once.
      mathLeftView.SignalClick -= new RoutedEventHandler(ListBoxItem_Click);
      mathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
      mathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
      mathLeftView.SignalClick += new RoutedEventHandler(ListBoxItem_Click);
      mathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
      mathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
    }



    [MethodImpl(MethodImplOptions.NoInlining)]
    void Signal_Checked(object sender, RoutedEventArgs e)
    {
      // The signal is carried in the CheckBox Tag. A new algorithm is linked to it only if the
      // group creates one, but the group is updated either way.
      Signal source = (e.Source as CheckBox).Tag as Signal;
      CepstrumAlgorithm algorithm = m_CepstrumGroup.CreateCepstrumAlgorthm();
      if (algorithm != null)
        algorithm.LinkSignal(new Signal[] { source });

      m_CepstrumGroup.UpdateGroup();

      ShowOutPut();

      DesGroupAutoCreateAlg();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void Signal_UnChecked(object sender, RoutedEventArgs e)
    {
      Signal source = (e.Source as CheckBox).Tag as Signal;
      // Unchecking removes the algorithm bound to this source signal, then refreshes the same way
      // as checking.
      m_CepstrumGroup.DelAlgBySignal(source);
      m_CepstrumGroup.UpdateGroup();
      ShowOutPut();
      DesGroupAutoCreateAlg();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ListBoxItem_Click(object sender, RoutedEventArgs e)
    {
      ShowOutPut();
    }

    /// <summary>
    /// 当前目标信号
    /// </summary>
    Signal CurDesSignal
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return m_CurSignal;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // Moves the subscription from the old signal to the new one, so only one destination
        // signal is observed at a time.
        if (m_CurSignal != null)
        {
          m_CurSignal.EventBaseChanged -= this.EventSignalInfoChangeByOtherPath;
        }
        m_CurSignal = value;
        if (m_CurSignal != null)
        {
          m_CurSignal.EventBaseChanged += this.EventSignalInfoChangeByOtherPath;
        }
      }
    }

    List<Signal> lsDes = new List<Signal>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
    {
      // Repaints the color block with the color of the signal that raised the change.
      mathLeftView.ColorBlock.Background = ElriTix.GetColorBrush(e.datachangesignal.GetColor());
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    Signal GetDesSignal()
    {
      // The destination list comes from the source currently selected in the list and is kept in
      // lsDes for showperback. If the list is null or empty, CurDesSignal is returned unchanged,
      // which is null when called from ShowOutPut. Example: with 3 destinations and SignalIndex 5,
      // the index is clamped to 2 and lsDes[2] becomes current. With a single destination the
      // index is reset to 0.
      Signal SourceSignal = mathLeftView.GetListBoxCurrentSelectSignal();

      //获取当前源信号的所有目标信号
      lsDes = m_CepstrumGroup.GetDesSignalBySource(SourceSignal);

      if (lsDes == null)
        return CurDesSignal;
      if (lsDes.Count == 0)
        return CurDesSignal;

      if (SignalIndex > lsDes.Count - 1)
        SignalIndex = lsDes.Count - 1;
      if (lsDes.Count > SignalIndex)
        CurDesSignal = lsDes[SignalIndex];
      if (lsDes.Count == 1)
      {
        CurDesSignal = lsDes[0];
        SignalIndex = 0;
      }
      return CurDesSignal;
    }

    /// <summary>
    /// 刷新
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowOutPut()
    {
      // The paging grid stays hidden until showperback decides its state.
      mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Hidden;
      // Clearing first unsubscribes the old signal and makes the preview empty when the selected
      // source has no destination.
      CurDesSignal = null;
      if (SignalIndex < 0)
        SignalIndex = 0;
      // The return value is not needed; the call sets CurDesSignal and lsDes as side effects.
      this.GetDesSignal();
      dhPreview.SetSignal(CurDesSignal);
      mathLeftView.Refresh();
      showperback();
      if (CurDesSignal == null)
        return;
      string str = "";
      // The title text is picked by signal type from the language table; any other type leaves it
      // empty.
      int nType = this.CurDesSignal.GetSignalType();
      switch (nType)
      {
        case SignalTypeEnum.INPUT_TYPE:
          str = MultiLanguage.GetText(5422);
          break;
        case SignalTypeEnum.MIDDLE_TYPE:
          str = ObdeVio.MultiLanguage.GetText(5423);
          break;
        case SignalTypeEnum.OUTPUT_TYPE:
          str = MultiLanguage.GetText(5424);
          break;
        default:
          str = "";
          break;
      }
      this.mathLeftView.m_signaltitle.Text = str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void showperback()
    {
      // Paging is shown only with two or more destinations. Example: with 3 destinations, index 0
      // disables the previous button and index 2 disables the next button.
      if (lsDes == null)
      {
        mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
        return;
      }
      if (lsDes.Count <= 1)
      {
        mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
      }
      else
      {
        mathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Visible;
        mathLeftView.btnpre.IsEnabled = true;
        mathLeftView.btnback.IsEnabled = true;
        if (SignalIndex <= 0)
        {
          mathLeftView.btnpre.IsEnabled = false;
        }
        if (SignalIndex >= lsDes.Count - 1)
        {
          mathLeftView.btnback.IsEnabled = false;
        }
      }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DelEvent()
    {
      uiWindowType.SelectionChanged -= new SelectionChangedEventHandler(uiWindowType_SelectionChanged);
      comAnalysisCount.SelectionChanged -= new SelectionChangedEventHandler(comAnalysisCount_SelectionChanged);
      this.ckAmpl.Click -= ckAmpl_Click;
      this.ckReAmpl.Click -= ckReAmpl_Click;
      this.ckReal.Click -= ckReal_Click;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddEvent()
    {
      uiWindowType.SelectionChanged += new SelectionChangedEventHandler(uiWindowType_SelectionChanged);
      comAnalysisCount.SelectionChanged += new SelectionChangedEventHandler(comAnalysisCount_SelectionChanged);
      this.ckAmpl.Click += ckAmpl_Click;
      this.ckReAmpl.Click += ckReAmpl_Click;
      this.ckReal.Click += ckReal_Click;
    }



    [MethodImpl(MethodImplOptions.NoInlining)]
    void uiWindowType_SelectionChanged(object sender, SelectionChangedEventArgs e)//选择窗口类型
    {
      if (m_CepstrumGroup == null) return;
      // The selected index is cast to WIN_TYPE. Unlike the block size handler, this one does not
      // call ShowOutPut.
      m_CepstrumGroup.SetWindowType((WIN_TYPE)(e.Source as ComboBox).SelectedIndex);
    }
    ///选择分析区块个数
    [MethodImpl(MethodImplOptions.NoInlining)]
    void comAnalysisCount_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (m_CepstrumGroup == null) return;
      ComboBox m_swcomboBox = (e.Source as ComboBox);
      // The selected item is unboxed directly, so the combo items must be int values.
      int nAnalysisSize = (int)m_swcomboBox.SelectedItem;
      m_CepstrumGroup.SetAnalysisBlockSize(nAnalysisSize);
      ShowOutPut();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ckReAmpl_Click(object sender, RoutedEventArgs e)
    {
      // Each flag checkbox follows the same order: store the flag, refresh the preview, update the
      // group, then run DesGroupAutoCreateAlg.
      m_CepstrumGroup.Setiduplicate(ckReAmpl.IsChecked.Value);
      ShowOutPut();
      m_CepstrumGroup.UpdateGroup();
      DesGroupAutoCreateAlg();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ckReal_Click(object sender, RoutedEventArgs e)
    {
      m_CepstrumGroup.Setfact(ckReal.IsChecked.Value);
      ShowOutPut();
      m_CepstrumGroup.UpdateGroup();
      DesGroupAutoCreateAlg();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ckAmpl_Click(object sender, RoutedEventArgs e)
    {
      m_CepstrumGroup.Setduplicate(ckAmpl.IsChecked.Value);
      ShowOutPut();
      m_CepstrumGroup.UpdateGroup();
      DesGroupAutoCreateAlg();
    }



    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Dragging starts only from the top 20-pixel strip across the window width; clicks elsewhere
      // are left alone.
      Rect rect = new Rect(0, 0, this.Width, 20);
      if (!rect.Contains(e.GetPosition(this)))
        return;
      this.DragMove();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void DesGroupAutoCreateAlg()
    {
      // Destination groups are regenerated only when links between signals are being considered.
      if (m_IsConsiderLink == false)
        return;
      if (m_CepstrumGroup != null)
        m_CepstrumGroup.DesGroupAutoCreateAlg();
    }

    /// <summary>
    /// 设置窗口左侧的信号
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetInputSignal(Signal sourceSignal)
    {
      mathLeftView.SetInputSignal(sourceSignal);
    }

    /// <summary>
    /// 在窗口关闭时，设置参数到静态中
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetGroupParam()
    {
      // A clone is stored, so later edits to the group's parameters do not change the static copy.
      CepstrumGroup.m_StaticParam = m_CepstrumGroup.m_algParam.Clone();
    }

    /// <summary>
    /// 判断是否需要运算
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool IsNeedSet()
    {
      // Returns true only when both the group and the snapshot exist and IsSameParam reports a
      // difference; in every other case it returns false.
      bool isNeedSet = false;
      if (m_CepstrumGroup == null)
      {
        isNeedSet = false;
      }
      else if (m_CloneParam == null)
      {
        isNeedSet = false;
      }
      else if (!m_CloneParam.IsSameParam(m_CepstrumGroup.m_algParam))
      {
        isNeedSet = true;
      }
      return isNeedSet;
    }

  }
}
