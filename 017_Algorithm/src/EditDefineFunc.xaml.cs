/*
 * A WPF dialog for editing one user-defined function. The caller loads a body, name and
 * description through SetParam. The Run button compiles the body, counts its parameters, and on
 * success writes it into fun.xml under the imports directory, then refreshes the caller's name
 * collection. m_IsRunSuccess records whether the current text passed a run. Leaving the editor
 * after a real change clears it, and OK asks for confirmation before closing while it is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.CodeDom.Compiler;

using FuntionLib;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.IO;
using DHCompute;
using System.Windows.Input;


namespace Algorithm
{
    /// <summary>
    /// EditDefineFunc.xaml 的交互逻辑
    /// </summary>
    public partial class EditDefineFunc : Window
    {
        string m_strFunName;
        Funtion m_Fun;
        ObservableCollection<string> m_obsFunNames;
        /// <summary>
        /// Set by CheckParam and written as the count attribute by SaveStrToXml, so the check must
        /// run before saving.
        /// </summary>
        int m_FuncParamCount;
        bool m_IsRunSuccess;
        /// <summary>
        /// Last text that was loaded or ran successfully, compared with the editor ignoring
        /// whitespace differences.
        /// </summary>
        string m_LastFuncCOntent;
        public EditDefineFunc()
        {
            this.InitializeComponent();
            m_LastFuncCOntent = "";
            // 在此点下面插入创建对象所需的代码。
            ObdeVio.MultiLanguage.UpdateControlText(this, "ZYN_UC_FUNCFX");
            m_Fun = Funtion.GetFuntion();
            m_strFunName = "";
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditDefineFunc_MouseLeftButtonDown);
        }

        /// <summary>
        /// Dragging only starts inside a 20-pixel band across the top of the window.
        /// </summary>
        void EditDefineFunc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
                this.DragMove();
        }

        /// <summary>
        /// 设置函数参数
        /// </summary>
        /// <param name="content">函数体</param>
        /// <param name="funName">函数名称</param>
        /// <param name="paramCount">参数的个数</param>
        /// <param name="funDetail">函数描述信息</param>
        public void SetParam(string content, string funName, string paramCount, string funDetail, ObservableCollection<string> obsFunNames)
        {
            // Each brace is put on its own line for display, e.g. "int f(){return 1;}" becomes
            // "int f()\r{\rreturn 1;\r}\r".
            string strContent = content.Replace("{", "\r{\r").Replace("}","\r}\r");
            txtFunc.Text = strContent;
            m_LastFuncCOntent = strContent;
            txClassName.Text = funName;
            this.txFunDetail.Text = funDetail;
            // Original name, used by SaveStrToXml to find the entry to replace.
            m_strFunName = funName;
            // Refilled by ReGetFunNames after a save, so it must be set before a run can succeed.
            m_obsFunNames = obsFunNames;
        }
        #region 获取当前函数名
        /// <summary>
        /// 获取当前函数名
        /// </summary>
        public string CurrentFunName()
        {
            return txClassName.Text;
        }
        #endregion

        #region 清除按钮
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            txtFunc.Text = "";
        }
        #endregion
        #region 运行
        /// <summary>
        /// 运行
        /// </summary>
        private void BtnRun_Click(object sender, RoutedEventArgs e)
        {
            string strTipXML = ObdeVio.MultiLanguage.GetText(52261);
            string errorInfo = "";
            string strAllFunName = "";
            // If compilation fails, CheckParam is skipped by short-circuit and only compile errors
            // are shown. If compilation passes but the check fails, errorInfo holds the check
            // message and strAllFunName is empty.
            if (!RunCode(txClassName.Text, txtFunc.Text, ref strAllFunName) || !CheckParam(txtFunc.Text, txClassName.Text, out errorInfo))
            {
                txbInfo.Text = strTipXML + errorInfo + "\r" + strAllFunName;
                m_IsRunSuccess = false;
                return;
            }

            txbInfo.Text = ObdeVio.MultiLanguage.GetText(52260);
            // Saves under the old name first so its entry is replaced. The name is updated only
            // afterwards, so a rename replaces the entry rather than duplicating it.
            SaveStrToXml(m_strFunName, txClassName.Text, txtFunc.Text);
            m_strFunName = txClassName.Text;
            m_LastFuncCOntent = txtFunc.Text;
            m_IsRunSuccess = true;

        }
        #endregion

        #region 点击確認按钮
        /// <summary>
        /// 点击確認按钮
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            if (m_IsRunSuccess)
                this.Close();
            else
            {
                if (MessageBox.Show(ObdeVio.MultiLanguage.GetText(52270), ObdeVio.MultiLanguage.GetText(52269), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    this.Close();
            }
        }
        #endregion

        #region 保存到XML对应的节点中
        /// <summary>
        /// 保存到XML对应的节点中
        /// </summary>
        private void SaveStrToXml(string origFunName, string className, string strXml)
        {
            // Nothing is saved for a blank name or when fun.xml does not exist; no new file is
            // created.
            if (string.IsNullOrEmpty(txClassName.Text.Trim()))
                return;
            XDocument doc;
            string path = System.IO.Path.Combine(ObdeVio.Utility.ImportsDir, "fun");

            string xmlPath = System.IO.Path.Combine(path, "fun.xml");
            if (File.Exists(xmlPath))
                doc = XDocument.Load(xmlPath);
            else
                return;
            IEnumerable<XElement> elements = doc.Root.Elements();
            // Flattens the body to one line by turning tabs and line breaks into spaces.
            strXml = strXml.Trim().Replace("\t", " ").Replace("\n", " ").Replace("\r", " ");
            foreach (XElement ele in elements)
            {
                string strName = ele.Attribute("name").Value;
                // Entries carrying the original name are dropped so the new entry takes their
                // place.
                if (strName == origFunName)
                {
                    ele.Remove();
                }
            }
            // The new entry holds the description, label "1", and an item with the parameter count
            // and the flattened body.
            doc.Root.Add(new XElement("fun", new XAttribute("name", className), new XAttribute("depict", txFunDetail.Text), new XAttribute("label", "1"), new XElement("item", new XAttribute("count", m_FuncParamCount.ToString()), strXml)));
            doc.Save(xmlPath);
            m_Fun.ReInitFunc();
            ReGetFunNames();
        }
        #endregion

        #region 重新获取函数，并通知界面
        /// <summary>
        /// 重新获取函数，并通知界面
        /// </summary>
        private void ReGetFunNames()
        {
            m_obsFunNames.Clear();
            Funtion fun = Funtion.GetFuntion();
            // Skips the first 15 names of the list, e.g. a list of 18 names yields 3 entries.
            for (int i = 15; i < fun.GetFunNamelist().Count; i++)
            {
                m_obsFunNames.Add(fun.GetFunNamelist()[i]);
            }
        }
        #endregion

        #region 将用户自定义函数生成dll，如果有异常，则显示到txbInfo里面
        /// <summary>
        /// 将用户自定义函数生成dll，如果有异常，则显示到txbInfo里面
        /// </summary>
        private bool RunCode(string className, string strfun, ref string errorInfo)
        {
            CompilerErrorCollection errors = null;
            CodeString code = new CodeString();
            CreateAssembly assCre = new CreateAssembly();
            string strSrcPath = code.GetBaseSource(className, strfun);
            StringBuilder sb = new StringBuilder();
            // Compiles the source produced from the class name and body; errors is filled by
            // reference.
            assCre.CompileMyDefineCode(strSrcPath, ref errors);
            if (errors != null)
            {
                for (int i = 0; i < errors.Count; i++)
                {
                    sb.AppendLine(string.Format(ObdeVio.MultiLanguage.GetText(52266), errors[i].ErrorNumber, errors[i].Line - 7, errors[i].ErrorText));
                }
            }
            errorInfo = sb.ToString();
            // Success comes from the compiler object's flag, not from whether any errors were
            // listed.
            return assCre.m_IsSuccee;
        }
        #endregion

        #region 检查用户自定义的函数体是否符合要求
        /// <summary>
        /// 检查用户自定义的函数体是否符合要求
        /// </summary>
        private bool CheckParam(string funStr, string funName, out string strError)
        {
            strError = "";
            // An empty body fails with an empty message.
            if (funStr.Length == 0)
                return false;
            funStr = funStr.Trim().Replace("\t", " ").Replace("\n", " ").Replace("\r", " ");
            // Collapses whitespace runs between word characters to a single space, so "int   f"
            // matches as "int f".
            string str = Regex.Replace(funStr, @"\b\s+\b", " ");


            // The name must follow a space and be followed by "(" or " (".
            if (str.Contains(" " + funName + " (") || str.Contains(" " + funName + "("))
            {
                int allIndex = str.IndexOf(" " + funName, 0);

                m_FuncParamCount = 0;
                bool IsRightParam = false;

                // Counts commas inside the first parentheses after the name, plus one for the
                // closing parenthesis if anything came before it. For "int f(a,b)" the comma gives
                // 1 and ")" gives 2; for "f()" the count stays 0.
                for (int i = allIndex + funName.Length + 1; i < funStr.Length; i++)
                {

                    if ((funStr[i] == '(' && !IsRightParam))
                    {
                        while (true)
                        {
                            i++;
                            if ((funStr[i] == ')'))
                            {
                                if (!IsRightParam)
                                    break;
                                m_FuncParamCount++;
                                break;
                            }
                            IsRightParam = true;
                            if ((funStr[i] == ',' && IsRightParam))
                            {
                                m_FuncParamCount++;
                            }
                        }
                    }
                    // Scanning stops at the first ")", so only the first parameter list is
                    // counted.
                    if (funStr[i] == ')')
                    {
                        break;
                    }
                }

                // Once the name is found the check passes, whatever count results.
                return true;
            }
            strError = ObdeVio.MultiLanguage.GetText(52265);
            return false;
        }
        #endregion


        /// <summary>
        /// A real edit followed by leaving the box makes OK ask for confirmation again;
        /// whitespace-only edits do not.
        /// </summary>
        private void txtFunc_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DelSpace(m_LastFuncCOntent) != DelSpace(txtFunc.Text))
            {
                m_IsRunSuccess = false;
            }
        }

        /// <summary>
        /// Uses the same normalization as CheckParam, so formatting changes alone compare equal.
        /// </summary>
        private string DelSpace(string sourceStr)
        {
            string funStr = sourceStr.Trim().Replace("\t", " ").Replace("\n", " ").Replace("\r", " ");
            string strDest = Regex.Replace(funStr, @"\b\s+\b", " ");
            return strDest;
        }
    }
}
