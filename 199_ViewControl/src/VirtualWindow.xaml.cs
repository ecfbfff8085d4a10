/*
 * Edits the formula of a virtual channel. Init copies the source signals and lists them so that a
 * double-click inserts a quoted name. It then shows the channel's current formula and only
 * afterwards attaches TextChanged, so the initial text is not re-analysed. Every text change
 * strips spaces, parses the formula and replaces each quoted signal name with that signal's serial
 * number and type. The result, the matched signals and the raw text go to
 * VirChnAlgorithm.AnalysisInput, and the window then shows whether the formula is correct. Keypad
 * clicks edit the text at the caret.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Algorithm;
using PhrasesAnalysis;
using AnalysisInterface;
using ObdeVio;

namespace ViewControl
{
    /// <summary>
    /// VirtualWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VirtualWindow : Window, IDisposable
    {
        //成员变量
        VirChnAlgorithm m_VirChnAlgorithm;
        /// <summary>
        /// Parser reused on every edit.
        /// </summary>
        ExpressionAnslysis m_Expression;
        //信号源
        List<Signal> m_lstSourceSignal;
        /// <summary>
        /// Cleared on the first text change, which also moves the caret to the end.
        /// </summary>
        private bool m_IsFirst = true;//是否是第一次展示

        public VirtualWindow()
        {
            InitializeComponent();
            m_Expression = new ExpressionAnslysis();

            m_lstSourceSignal = new List<Signal>();
            this.MouseLeftButtonDown += EditChannal_MouseLeftButtonDown;
        }

        /// <summary>
        /// Must run before the window is used, since loading and the handlers read
        /// m_VirChnAlgorithm. The list itself is copied, so later additions to or removals from the
        /// caller's list are not seen here.
        /// </summary>
        public void Init(VirChnAlgorithm _VirChnAlgorithm, List<Signal> lstInput)
        {
            m_VirChnAlgorithm = _VirChnAlgorithm;
            m_lstSourceSignal.Clear();
            foreach (var signal in lstInput)
            {
                m_lstSourceSignal.Add(signal);
            }
            InitLoad();
            AddEvent();
        }

        private void InitLoad()
        {
            SignalDelegate signalDelegate = new SignalDelegate();
            // The signal view uses the channel's GetVirSignal as its lookup.
            signalDelegate.GetDesSiganl = m_VirChnAlgorithm.GetVirSignal;
            signalDelegate.MouseDoubleClick += SignalNameMouseDoubleClick;
            m_SignalView.InitSignals(m_lstSourceSignal, signalDelegate);

            //设置显示公式
            txtExpress.Text = m_VirChnAlgorithm.GetUIString();

            // Places the caret after the loaded formula so that insertions append to it.
            txtExpress.SelectionStart = txtExpress.Text.Length;
            m_SignalView.RefreshUI();
            SetInfoTextBlock();
        }

        private void AddEvent()
        {
            txtExpress.TextChanged += txtExpress_TextChange;
        }

        /// <summary>
        /// 设置信息
        /// </summary>
        private void SetInfoTextBlock()
        {
            // An empty or blank formula shows no message, whatever result the algorithm reports.
            tblInfo.Text = m_VirChnAlgorithm.IsSucess ?
                MultiLanguage.GetText((int)(CommonResID._RID_5314_公式正确))
                : MultiLanguage.GetText((int)(CommonResID._RID_5313_公式错误));

            if (txtExpress.Text == null || txtExpress.Text.Trim() == "")
            {
                tblInfo.Text = "";
            }
        }

        /// <summary>
        /// Re-analyses on every change, including those made by keypad buttons and by name
        /// insertion.
        /// </summary>
        private void txtExpress_TextChange(object sender, TextChangedEventArgs e)
        {
            ComitExpress();
            if (m_IsFirst)
            {
                m_IsFirst = false;
                //设置光标到最后
                txtExpress.SelectionStart = txtExpress.Text.Length;
            }
        }

        /// <summary>
        /// 提交表达式
        /// </summary>
        private void ComitExpress()
        {
            //要先去掉表达式中所有的空格
            string strExpressTotal = txtExpress.Text.Replace(" ", "");
            //分析输入的数学表达式
            string strExpress;
            List<Signal> lstDesSourceSignal;
            // Whatever AnalysisMathExp returns, AnalysisInput receives the string as rewritten so
            // far; IsSucess is read afterwards for the status text.
            AnalysisMathExp(strExpressTotal, out strExpress, out lstDesSourceSignal);
            m_VirChnAlgorithm.AnalysisInput(lstDesSourceSignal, strExpress, txtExpress.Text);
            SetInfoTextBlock();
        }

        /// <summary>
        /// 分析输入的算法表达式转换为UI相关的几个成员变量
        /// </summary>
        /// <param name="strExpress"></param>
        /// <param name="strSignalSerialSiganlType"></param>
        /// <param name="lstDesSourceSignal"></param>
        /// <returns></returns>
        private bool AnalysisMathExp(string strExpress, out string strSignalSerialSiganlType, out List<Signal> lstDesSourceSignal)
        {
            // Starts as the input and is rewritten one signal at a time. Returns false when
            // parsing fails or when a quoted name matches no source signal.
            strSignalSerialSiganlType = strExpress;
            //成员信号
            lstDesSourceSignal = new List<Signal>();
            List<Signal> lstSourceSiganl = m_lstSourceSignal;
            m_Expression.SetExpression(strExpress);
            m_Expression.Run();
            if (!m_Expression.m_isSuccee)
            {
                return false;
            }
            //这个地方不能进行计算了，会减慢计算
            for (int i = 0; i < m_Expression.m_expressstore.DataCount; i++)
            {//遍历存储结构
                // Entries of type SepetateSymbol are treated as signal names and matched by exact
                // name against the source list.
                if (m_Expression.m_expressstore.GetSymbolType(i).Equals(SymbolType.SepetateSymbol))
                {//如果是信号
                    string strSignalTemp = m_Expression.m_expressstore.GetValue(i);
                    Signal signal = null;
                    //找到对应的信号
                    for (int j = 0; j < lstSourceSiganl.Count; j++)
                    {
                        if (lstSourceSiganl[j].GetName() == strSignalTemp)
                        {
                            lstDesSourceSignal.Add(lstSourceSiganl[j]);
                            signal = lstSourceSiganl[j];
                            break;
                        }
                    }
                    if (signal == null)
                    {
                        return false;
                    }
                    // Example: if signal A has serial number 3, every 'A' becomes '3:' followed by
                    // A's signal type. A name used twice adds that signal twice, and the second
                    // Replace finds nothing left to change.
                    string signalSerialNumber = signal.GetSerialNumber() + ":" + signal.GetSignalType();
                    //修改string，变成序号表示
                    strSignalSerialSiganlType = strSignalSerialSiganlType.Replace("'" + strSignalTemp + "'", "'" + signalSerialNumber + "'");
                }
            }

            return true;
        }

        /// <summary>
        /// 插入信号名
        /// </summary>
        private void SignalNameMouseDoubleClick(String strName)
        {
            // Inserts 'Name' at the caret and moves the caret past it.
            int index = txtExpress.SelectionStart;
            string strInsert = "'" + strName + "'";
            txtExpress.Text = txtExpress.Text.Insert(index, strInsert);
            txtExpress.SelectionStart = index + strInsert.Length;
        }

        /// <summary>
        /// 事件按键相应函数
        /// </summary>
        private void StackPanel_Click(object sender, RoutedEventArgs e)
        {
            // A click whose source is not a Button only refocuses the text box.
            Button btn = e.OriginalSource as Button;
            txtExpress.Focus();
            if (btn != null)
            {//不为空
                switch (btn.Content.ToString())
                {
                    case "Sin":
                    case "Cos":
                    case "Tan":
                    case "Abs":
                    case "Pow":
                    case "Max":
                    case "Min":
                    case "Log":
                    case "Exp":
                        {
                            // The name plus "()" is inserted and the caret moves 4 places, landing
                            // inside the parentheses; every name in this group has three letters.
                            int SelectionStart = txtExpress.SelectionStart;
                            txtExpress.Select(SelectionStart, 0);
                            string strname = btn.Content.ToString();
                            txtExpress.SelectedText = strname + "()";
                            txtExpress.SelectionStart = SelectionStart + 4;
                            txtExpress.SelectionLength = 0;
                        }
                        break;
                    case "Sqrt":
                        {
                            // Sqrt( is five characters long, so moving 5 places puts the caret
                            // between the parentheses.
                            int SelectionStart = txtExpress.SelectionStart;
                            txtExpress.Select(SelectionStart, 0);
                            string strname = btn.Content.ToString();
                            txtExpress.SelectedText = strname + "()";
                            txtExpress.SelectionStart = SelectionStart + 5;
                            txtExpress.SelectionLength = 0;
                        }
                        break;
                    case "Pi":
                        {
                            // Pi is inserted as the literal 3.14159, seven characters, and the
                            // caret moves past it.
                            int SelectionStart = txtExpress.SelectionStart;
                            txtExpress.Select(SelectionStart, 0);
                            string strname = "3.14159";
                            txtExpress.SelectedText = strname;
                            txtExpress.SelectionStart = SelectionStart + 7;
                            txtExpress.SelectionLength = 0;
                        }
                        break;
                    case "Backspace":
                        {
                            // Deletes the character before the caret; does nothing at the start of
                            // the text.
                            int index = txtExpress.SelectionStart;
                            if (txtExpress.Text.Length > 0 && index > 0)
                            {
                                txtExpress.Text = txtExpress.Text.Remove(index - 1, 1);
                                txtExpress.SelectionStart = index - 1;
                            }
                        }
                        break;
                    case "←":
                        if (txtExpress.SelectionStart > 0)
                        {
                            txtExpress.SelectionStart = txtExpress.SelectionStart - 1;
                        }
                        break;
                    case "→":
                        if (txtExpress.SelectionStart < txtExpress.Text.Length)
                        {
                            txtExpress.SelectionStart = txtExpress.SelectionStart + 1;
                        }
                        break;
                    // C and CE both clear the whole formula.
                    case "C":
                        txtExpress.Text = "";
                        break;
                    case "CE":
                        txtExpress.Text = "";
                        break;
                    default:
                        {
                            // Other labels are inserted as they are, with ∧ turned into ^ and x
                            // into *. The caret moves one place, which ends after the inserted
                            // text only for one-character labels.
                            int SelectionStart = txtExpress.SelectionStart;
                            txtExpress.Select(SelectionStart, 0);
                            string strname = btn.Content.ToString().Replace('∧', '^');
                            strname = strname.Replace('x', '*');
                            txtExpress.SelectedText = strname;
                            txtExpress.SelectionStart = SelectionStart = SelectionStart + 1;
                            txtExpress.SelectionLength = 0;
                        }
                        break;
                }
            }
            txtExpress.Focus();
        }

        #region 窗体事件
        /// <summary>
        /// 窗体移动
        /// </summary>
        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a press inside the top 20 pixels drags the window.
            Rect rctTop = new Rect(0, 0, this.Width, 20);
            if (rctTop.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Releases the signal view and detaches the handlers attached in the constructor and
            // in AddEvent.
            m_SignalView.Dispose();
            txtExpress.TextChanged -= txtExpress_TextChange;
            this.MouseLeftButtonDown -= EditChannal_MouseLeftButtonDown;
        }
    }
}
