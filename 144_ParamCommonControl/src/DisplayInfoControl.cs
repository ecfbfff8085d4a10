/*
 * Builds and configures small groups of WPF elements for parameter panels, plus a settings reader
 * for sample-frequency segmentation. SampleFreqConfig queries an Algorithm.IQuery once, in its
 * constructor, and keeps its defaults for any value that is missing or does not parse. The element
 * groups follow one pattern: the constructor creates and styles the elements and takes header and
 * suffix text from ObdeVio.MultiLanguage by language id. A single SetVisible call then shows or
 * collapses the whole group together. SampleFreqControl also holds two lists that callers fill by
 * index beside its ComboBox.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParamCommonControl
{
    /// <summary>
    /// 自定义选择通道样本频率
    /// </summary>
    internal class SampleFreqConfig
    {
        /// <summary>
        /// Set only in the constructor, and true only when the queried "IsLimitSampleFreq" text
        /// parses as the integer 1.
        /// </summary>
        private bool _IsLimitSampleFreq;
        /// <summary>
        /// 是否设置了样本频率分段(自定义选择通道样本频率)
        /// </summary>
        public bool IsLimitSampleFreq
        {
            get { return _IsLimitSampleFreq; }
        }
        /// <summary>
        /// 分段样本频率的 低 频率最大值(自定义选择通道样本频率)
        /// </summary>
        private float _MaxFreqOfLow;
        /// <summary>
        /// 分段样本频率的 低 频率最大值(自定义选择通道样本频率)
        /// </summary>
        public float MaxFreqOfLow
        {
            get { return _MaxFreqOfLow; }
        }
        /// <summary>
        /// 分段样本频率的 高 频率最小值(自定义选择通道样本频率)
        /// </summary>
        private float _MinFreqOfHigh;

        public float MinFreqOfHigh
        {
            get { return _MinFreqOfHigh; }
        }

        /// <summary>
        /// 构造函数(自定义选择通道样本频率)
        /// </summary>
        /// <param name="iQuery"></param>
        public SampleFreqConfig(Algorithm.IQuery iQuery)
        {
            //是否设置了样本频率分段
            _IsLimitSampleFreq = false;
            //构造分段的数据
            _MaxFreqOfLow = 200;
            // These defaults remain whenever the matching query text is empty or fails to parse,
            // and each of the two values is replaced on its own.
            _MinFreqOfHigh = 500;
            string strDateValue = "";
            int iDisplaySequence = 0;
            // "1" sets the flag, while "0", "2", "true" or an empty string all leave it false,
            // because only a successful int parse equal to 1 passes.
            strDateValue = iQuery.GetDataValue("IsLimitSampleFreq"); //查询特殊信息 数据是否分段的标记
            //是否设置了样本频率分段
            if (!string.IsNullOrEmpty(strDateValue)
                && int.TryParse(strDateValue, out iDisplaySequence)
                && iDisplaySequence == 1)
            {
                _IsLimitSampleFreq = true;
            }
            //分段样本频率的 低 频率最大值
            float fValue = 0;
            strDateValue = iQuery.GetDataValue("MaxFreqOfLow"); //查询特殊信息 低 频率最大值
            // float.TryParse here uses the current culture, so the decimal separator follows it;
            // for example "150.5" gives MaxFreqOfLow 150.5 in a culture that uses a dot.
            if (!string.IsNullOrEmpty(strDateValue)
                && float.TryParse(strDateValue, out fValue))
            {
                _MaxFreqOfLow = fValue;
            }
            //分段样本频率的 高 频率最小值
            float fValue2 = 0;
            // Read independently of MaxFreqOfLow, so the code does not compare or order the two
            // bounds.
            strDateValue = iQuery.GetDataValue("MinFreqOfHigh"); //查询特殊信息 高 频率最小值
            if (!string.IsNullOrEmpty(strDateValue)
                && float.TryParse(strDateValue, out fValue2))
            {
                _MinFreqOfHigh = fValue2;
            }
        }
    }
    /// <summary>
    /// Groups a header label, a rate ComboBox and a fixed "Hz" label, and carries the frequency
    /// values and their display strings in two separate lists.
    /// </summary>
    internal class SampleFreqControl
    {
        public TextBlock m_TbSampleFreq;
        public ComboBox m_CmbRate;
        public TextBlock m_TbHZ;

        /// <summary>
        /// 保存频率的值
        /// </summary>
        public List<float> m_ListSampleFreqValue;
        /// <summary>
        /// 保存频率显示的文本
        /// </summary>
        public List<string> m_ListSampleFreqString;

        /// <summary>
        /// 当前样本频率
        /// </summary>
        public float m_CurrentSampleFreq;

        public SampleFreqControl(int headerId)
        {
            m_TbSampleFreq = new TextBlock();
            m_TbSampleFreq.HorizontalAlignment = HorizontalAlignment.Right;
            m_TbSampleFreq.VerticalAlignment = VerticalAlignment.Center;
            SetHeaderText(headerId);

            m_CmbRate = new ComboBox();
            m_CmbRate.Width = 100;
            m_CmbRate.Margin = new Thickness(0, 2, 0, 2);

            m_TbHZ = new TextBlock();
            m_TbHZ.Text = "Hz";
            m_TbHZ.VerticalAlignment = VerticalAlignment.Center;

            m_ListSampleFreqValue = new List<float>();
            m_ListSampleFreqString = new List<string>();

            // Tag points back to this wrapper, so a handler that receives only the ComboBox as
            // sender can reach the lists and m_CurrentSampleFreq.
            m_CmbRate.Tag = this;
        }

        /// <summary>
        /// 按SampleFreqList的顺序, 给实际值列表赋值
        /// </summary>
        public void FillListSampleFreqValue(float[] lstValue)
        {
            // Clearing first makes each call a full replacement rather than an append; an empty
            // array leaves the list empty, and a null array throws at the foreach.
            m_ListSampleFreqValue.Clear();
            foreach (var item in lstValue)
            {
                // The element is already a float, so this cast changes nothing.
                float v = (float)item;
                m_ListSampleFreqValue.Add(v);
            }
        }
        public void FillListSampleFreqString(List<string> lstString)
        {
            // Replaces the contents the same way as the value list, so both lists can be refilled
            // side by side to keep their indexes matched.
            m_ListSampleFreqString.Clear();
            foreach (var item in lstString)
            {
                m_ListSampleFreqString.Add(item);
            }
        }

        public void SetVisible(bool isVisible)
        {
            Visibility v = isVisible ? Visibility.Visible : Visibility.Collapsed;
            // The chained assignment gives all three elements the same value, and Collapsed also
            // removes them from layout.
            m_TbSampleFreq.Visibility = m_CmbRate.Visibility = m_TbHZ.Visibility = v;
        }
        public bool IsVisible()
        {
            // Only the header is checked; this stands for the whole group as long as visibility
            // changes go through SetVisible, since the fields are public.
            return m_TbSampleFreq.Visibility == Visibility.Visible;
        }

        public void SetHeaderText(int headerLanguageId)
        {
            // Can be called again after construction to swap the header to another language id.
            m_TbSampleFreq.Text = ObdeVio.MultiLanguage.GetText(headerLanguageId);
        }
    }

    /// <summary>
    /// 文本框模块
    /// </summary>
    internal class TextBoxControl
    {
        public TextBlock m_TbHeader;    //文本框头部
        public TextBox m_txtBox;        //文本框
        public TextBlock m_TbSuffix;    //文本框的后缀

        /// <summary>
        /// 初始化文本
        /// </summary>
        /// <param name="headerId">语言Id</param>
        /// <param name="suffixId">文本框后缀语言Id</param>
        /// <param name="keyDown">事件</param>
        /// <param name="lostFocus">事件</param>
        public TextBoxControl(int headerId, int suffixId, KeyEventHandler keyDown, RoutedEventHandler lostFocus)
        {
            m_TbHeader = new TextBlock();
            m_TbHeader.Text = ObdeVio.MultiLanguage.GetText(headerId);
            m_TbHeader.VerticalAlignment = VerticalAlignment.Center;
            m_TbHeader.HorizontalAlignment = HorizontalAlignment.Right;

            // Width and vertical margin match the ComboBox in SampleFreqControl, so rows built
            // from either group line up.
            m_txtBox = new TextBox();
            m_txtBox.Width = 100;
            m_txtBox.Margin = new Thickness(0, 2, 0, 2);
            // The caller supplies both handlers, so validating and applying the typed text happens
            // outside this class, which only subscribes them.
            m_txtBox.KeyDown += keyDown;
            m_txtBox.LostFocus += lostFocus;

            m_TbSuffix = new TextBlock();
            m_TbSuffix.Text = ObdeVio.MultiLanguage.GetText(suffixId);
            m_TbSuffix.VerticalAlignment = VerticalAlignment.Center;
            m_TbSuffix.HorizontalAlignment = HorizontalAlignment.Left;
        }

        public string GetText()
        {
            return m_txtBox.Text;
        }
        public void SetText(string str)
        {
            m_txtBox.Text = str;
        }
        /// <summary>
        /// 设置显示还是隐藏
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            Visibility v = isVisible ? Visibility.Visible : Visibility.Collapsed;
            // Header, box and suffix always share one visibility value after this call.
            m_TbHeader.Visibility = m_txtBox.Visibility = m_TbSuffix.Visibility = v;
        }
    }

    /// <summary>
    /// 显示模块
    /// </summary>
    internal class DisplayInfoControl
    {
        public TextBlock m_Header;    //显示标题
        public TextBlock m_Value;        //显示值
        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="headerId">语言Id</param>
        public DisplayInfoControl(int headerId)
        {
            m_Header = new TextBlock();
            m_Header.Text = ObdeVio.MultiLanguage.GetText(headerId);
            m_Header.VerticalAlignment = VerticalAlignment.Center;
            m_Header.HorizontalAlignment = HorizontalAlignment.Right;

            m_Value = new TextBlock();
            // Uses the same vertical margin as the ComboBox and TextBox groups, though the value
            // here is display-only text.
            m_Value.Margin = new Thickness(0, 2, 0, 2);
            m_Value.VerticalAlignment = VerticalAlignment.Center;
            m_Value.HorizontalAlignment = HorizontalAlignment.Left;
        }
        /// <summary>
        /// 设置显示还是隐藏
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            Visibility v = isVisible ? Visibility.Visible : Visibility.Collapsed;
            // Hides or shows the label and value together.
            m_Header.Visibility = m_Value.Visibility = v;
        }
        /// <summary>
        /// 设置显示文本
        /// </summary>
        /// <param name="str"></param>
        public void SetValue(string str)
        {
            m_Value.Text = str;
        }
    }

}
