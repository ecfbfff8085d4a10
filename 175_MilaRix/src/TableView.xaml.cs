/*
 * Builds a table from ShockManager result rows: a header row of eight localized titles followed by
 * one row per result. Each cell is a WpfContent item, carrying its row, column, text, border and
 * background, in an ObservableCollection bound to m_ContentListBox. The table is built when the
 * Grid raises Loaded, so SetParam must have supplied the ShockManager before then. Only
 * maximum-value cells get the highlighted border.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace MilaRix
{
  /// <summary>
  /// TableView.xaml 的交互逻辑
  /// </summary>
  public partial class TableView : UserControl, IShockView
  {
    #region 内部变量
    /// <summary>
    /// Fixed pixel height given to every row, header included.
    /// </summary>
    private const int RowHeight = 25;

    private Grid m_Grid;

    /// <summary>
    /// Bound as ItemsSource once in the constructor. SetTableData clears and refills it, and the
    /// list box follows those changes without being rebound.
    /// </summary>
    private ObservableCollection<WpfContent> m_Contents;

    private ShockManager m_ShockManager;
    #endregion

    #region life time

    public TableView()
    {
      InitializeComponent();

      m_Contents = new ObservableCollection<WpfContent>();
      m_ContentListBox.ItemsSource = m_Contents;
    }

    /// <summary>
    /// 外部参数
    /// </summary>
    /// <param name="shockManager"></param>
    public void SetParam(ShockManager shockManager)
    {
      m_ShockManager = shockManager;
    }
    #endregion

    #region 内部代码

    /// <summary>
    /// Maps a result's maximum flag to the highlighted border; any other value uses the default
    /// border.
    /// </summary>
    private Brush GetBrush(bool isMax)
    {
      if (isMax)
      {
        return WpfContent.MaxValueBorderBrush;
      }
      else
      {
        return WpfContent.DefaultBorderBrush;
      }
    }

    private void SetTableData()
    {
      // Nothing is built until Grid_Loaded has stored the grid.
      if (m_Grid == null)
      {
        return;
      }

      List<ResultData> lstRd = m_ShockManager.GetResultData();

      // 1.RowDefinition初始化：
      m_Grid.RowDefinitions.Clear();

      // One extra row holds the header. For example, three results give four rows of 25 pixels,
      // 100 pixels in all.
      for (int i = 0; i < lstRd.Count + 1; i++)// +1 ColumnHeader 列头
      {
        m_Grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RowHeight, GridUnitType.Pixel) });
      }

      // 2.Contents初始化

      m_Contents.Clear();

      // 第1块为header
      for (int i = 0; i < 8; i++)
      {
        // Header cells use row 0 and columns 0 to 7, and take their text from MultiLanguage with
        // consecutive ids.
        WpfContent wpfContent = new WpfContent(CellType.ColumnHeader, 0, i, ObdeVio.MultiLanguage.GetText(34727 + i),
          WpfContent.DefaultBorderBrush, WpfContent.ColumnHeaderBackground);
        m_Contents.Add(wpfContent);
      }

      //，第2块为数据
      for (int i = 0; i < lstRd.Count; i++)
      {
        ResultData rd = lstRd[i];

        // Data rows start at row 1 under the header, and each result fills columns 0 to 7 in a
        // fixed order.
        WpfContent wc = new WpfContent(CellType.Position, i + 1, 0, rd.m_PositionInfo.m_Position,
          WpfContent.DefaultBorderBrush, WpfContent.DefaultBackground);
        m_Contents.Add(wc);

        // Only the three maximum-value columns take their border from GetBrush; the frequency,
        // sensor and factor cells always use the default border.
        wc = new WpfContent(CellType.ShiYuMax, i + 1, 1, rd.m_TimeMax.m_MaxValue.ToString(),
          GetBrush(rd.m_TimeMax.m_IsMaxValue), WpfContent.DefaultBackground);
        m_Contents.Add(wc);

        wc = new WpfContent(CellType.EightKMax, i + 1, 2, rd.m_EightKMax.m_MaxValue.ToString(),
          GetBrush(rd.m_EightKMax.m_IsMaxValue), WpfContent.DefaultBackground);
        m_Contents.Add(wc);

        wc = new WpfContent(CellType.EightKMaxFreq, i + 1, 3, rd.m_EightKMax.m_Freq.ToString(),
          WpfContent.DefaultBorderBrush, WpfContent.DefaultBackground);
        m_Contents.Add(wc);

        wc = new WpfContent(CellType.FourKMax, i + 1, 4, rd.m_FourKMax.m_MaxValue.ToString(),
          GetBrush(rd.m_FourKMax.m_IsMaxValue), WpfContent.DefaultBackground);
        m_Contents.Add(wc);

        wc = new WpfContent(CellType.FourKMaxFreq, i + 1, 5, rd.m_FourKMax.m_Freq.ToString(),
          WpfContent.DefaultBorderBrush, WpfContent.DefaultBackground);
        m_Contents.Add(wc);

        wc = new WpfContent(CellType.SensorId, i + 1, 6, rd.m_SensorId.ToString(),
          WpfContent.DefaultBorderBrush, WpfContent.DefaultBackground);
        m_Contents.Add(wc);

        wc = new WpfContent(CellType.TransFactor, i + 1, 7, rd.m_TransFactor.ToString(),
          WpfContent.DefaultBorderBrush, WpfContent.DefaultBackground);
        m_Contents.Add(wc);
      }
    }

    /// <summary>
    /// Returns a new list with every cell of the given type, in collection order, so changing the
    /// list does not change m_Contents.
    /// </summary>
    private List<WpfContent> FindContents(CellType cellType)
    {
      List<WpfContent> lstTemp = new List<WpfContent>();

      foreach (WpfContent wpfContent in m_Contents)
      {
        if (wpfContent.CellType == cellType)
        {
          lstTemp.Add(wpfContent);
        }
      }
      return lstTemp;
    }
    #endregion

    #region IView Members

    public void Dispose()
    {
    }

    public System.Windows.Controls.UserControl GetUserControl()
    {
      return this;
    }
    #endregion

    #region UI event handle
    private void Grid_Loaded(object sender, RoutedEventArgs e)
    {
      // If the sender is not a Grid, m_Grid becomes null and SetTableData returns without building
      // anything.
      m_Grid = sender as Grid;
      SetTableData();
    }
    #endregion

  }
}
