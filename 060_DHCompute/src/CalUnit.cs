/*
 * Turns a text formula over named signals into a compiled method and evaluates it point by point
 * over float arrays. SetBackString tokenizes the formula and renames each signal token to S1, S2
 * and so on, in order of first appearance. It also rewrites "^" as Math.Pow calls, rejects doubled
 * operators, compiles the generated source, and keeps an instance and its Fun1 method. Callers
 * then add one source array per signal with AddSourceData, size the output with SetDataCount, and
 * call GetResult. SetBackString clears the sources, so arrays must be added after it, in argument
 * order.
 */
using ObdeVio;
using FuntionLib;
using PhrasesAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DHCompute
{
    public class CalUnit
    {
        /// <summary>
        /// Last size passed to SetDataCount, compared there to decide whether the buffer must be
        /// reallocated.
        /// </summary>
        private int m_nDataCount;
        /// <summary>
        /// Output array reused by every GetResult call. It is null until SetDataCount runs, and
        /// GetResult returns it as is when compilation failed.
        /// </summary>
        private float[] m_buffer;
        private CreateAssembly m_CreateAssembly = new CreateAssembly();
        private string m_strFormat;
        private object myInstance;
        private MethodInfo m_methodinfo;
        /// <summary>
        /// Set false by a failed parse, a bad signal token, a doubled operator or a failed compile.
        /// GetResult checks it before invoking.
        /// </summary>
        public bool m_IsSuccee = false;
        private bool operatorIsSuccee = true;

        /// <summary>
        /// All sixteen ordered pairs of + - * /. A generated expression containing any of them is
        /// rejected.
        /// </summary>
        public static List<string> operatorCombination = new List<string>()
            {            
               "++","+-","+*","+/","-+","--","-*","-/","*+","*-","**","*/","/+","/-","/*","//"
            };

        /// <summary>
        /// Keyed by the whole signal token and giving its S number, so a repeated identical token
        /// reuses the same number.
        /// </summary>
        private Dictionary<string, int> m_SignalIndex = new Dictionary<string, int>();
        public Dictionary<string, int> m_dictSignal = new Dictionary<string, int>();  //信号对应的索引


        public List<float[]> lsSource = new List<float[]>();

        public void ClearSourceData()
        {
            lsSource.Clear();
            m_SignalIndex.Clear();
            m_dictSignal.Clear();
        }

        public void AddSourceData(float[] sourceData)
        {
            lsSource.Add(sourceData);
        }


        public void SetBackString(string format)
        {
            // Sources are cleared here, so AddSourceData calls made before a new formula are lost.
            ClearSourceData();
            m_IsSuccee = false;
            operatorIsSuccee = true;

            Funtion funtion = Funtion.GetFuntion();

            ExpressionAnslysis ea = new ExpressionAnslysis();
            ea.SetExpression(format);
            ea.Run();
            m_IsSuccee = ea.m_isSuccee;
            if (ea.m_isSuccee == false)
            {

                return;
            }

            StringBuilder sbSource = new StringBuilder();
            StringBuilder sbSignalSource = new StringBuilder();

            // Next S number. It starts at 1, so the first signal becomes S1.
            int s = 1;
            int nParenthesis = 0;

            // isop is true while the exponent after a "^" is still being copied and its Math.Pow
            // call still needs its closing ")". nParenthesis counts an open bracketed exponent.
            bool isop = false;

            for (int i = 0; i < ea.m_expressstore.DataCount; i++)
            {
                string strSym = ea.m_expressstore.GetValue(i);

                SymbolType type = ea.m_expressstore.GetSymbolType(i);
                switch (type)
                {
                    case SymbolType.FunString:

                        {
                            // The function's name goes into the expression, and its source text
                            // goes as a line into sbSignalSource, which GetSource receives
                            // separately.
                            sbSource.Append(funtion.GetFunName(strSym));
                            sbSignalSource.AppendLine(funtion.GetFunStr(strSym));
                        }

                        break;

                    case SymbolType.Space:
                        break;

                    case SymbolType.Signal:
                        {
                            if (m_SignalIndex.ContainsKey(strSym))
                            {

                                sbSource.Append("S" + m_SignalIndex[strSym]);
                            }
                            else
                            {
                                m_SignalIndex.Add(strSym, s++);
                                // A token must split on ':' into exactly a name and a number, so
                                // "A:1" stores A with 1, while "A" or "A:1:2" fails. A second
                                // token with the same name but different text, such as "A:2" after
                                // "A:1", also fails.
                                string[] keyvalue = strSym.Split(':');
                                if (keyvalue != null)
                                {
                                    if (keyvalue.Length == 2)
                                    {
                                        if (!m_dictSignal.ContainsKey(keyvalue[0]))
                                        {
                                            m_dictSignal.Add(keyvalue[0], keyvalue[1].ToInt());
                                        }
                                        else
                                        {
                                            m_IsSuccee = false;
                                            return;
                                        }

                                    }
                                    else
                                    {
                                        m_IsSuccee = false;
                                        return;
                                    }

                                }
                                else
                                {
                                    m_IsSuccee = false;
                                    return;
                                }
                                sbSource.Append("S" + m_SignalIndex[strSym]);
                            }



                        }
                        break;
                    default:
                        {
                            // The "^" becomes the comma between the Math.Pow arguments. For
                            // "A:1^(2+3)", the count rises to 1 here, and the "(" and the inner
                            // tokens are copied. The matching ")" lowers it to 0 and a closing ")"
                            // follows, giving "Math.Pow(S1,(2+3))".
                            if (strSym == "^")
                            {
                                isop = true;
                                sbSource.Append(",");
                                if (i + 1 < ea.m_expressstore.DataCount && ea.m_expressstore.GetValue(i + 1) == "(")
                                {
                                    nParenthesis++;
                                }
                            }
                            else
                            {
                                sbSource.Append(strSym);
                                if (isop)
                                {
                                    if (strSym == ")" && nParenthesis > 0)
                                    {
                                        nParenthesis--;
                                    }
                                    // For an unbracketed exponent the count is already 0, so the
                                    // call closes right after the single exponent token.
                                    if (nParenthesis == 0)
                                    {
                                        isop = false;
                                        sbSource.Append(")");
                                    }
                                }
                            }
                        }
                        break;
                }


                // When the next token is "^", "Math.Pow(" is inserted just before the text this
                // token added, so that only this token becomes the base. For a variable that text
                // is its "S" name, not the raw token. For example, "A:1^2" becomes
                // "Math.Pow(S1,2)". After a ")" the whole bracketed group, with any function name
                // before it, becomes the base.
                if (i + 1 < ea.m_expressstore.DataCount && ea.m_expressstore.GetValue(i + 1) == "^")
                {
                    int j = strSym.Length;
                    if (type == SymbolType.Signal)
                    {
                        j = ("S" + m_SignalIndex[strSym]).Length;
                    }
                    int len = sbSource.Length - j;
                    if (strSym == ")")
                    {
                        // A bracketed base starts at its matching "(", with any function name before it.
                        int depth = 0;
                        // Scanning back, each ")" raises depth, and the loop stops at the "(" that
                        // brings depth back to 0. In "S1*(S2+S3)" that is the "(" after "*", so S1
                        // stays outside the base.
                        for (len = sbSource.Length - 1; len > 0; len--)
                        {
                            if (sbSource[len] == ')') depth++;
                            else if (sbSource[len] == '(' && --depth == 0) break;
                        }
                        while (len > 0 && (char.IsLetterOrDigit(sbSource[len - 1]) || sbSource[len - 1] == '_' || sbSource[len - 1] == '.')) len--;
                    }
                    sbSource.Insert(len, "Math.Pow(");
                }
            }

            m_strFormat = format;
            string backstr = sbSource.ToString();
            // The check runs on the rewritten text, so "A:1+-B:2" fails on "+-", while
            // "A:1+(-B:2)" passes.
            foreach (string  op in operatorCombination)
            {
                if (backstr.Contains(op))
                {
                    operatorIsSuccee = false;
                    break;
                }
            }

            if (operatorIsSuccee==false)
            {
                m_IsSuccee = false;
                return;
            }

            CodeString code = new CodeString();

            // The signal count equals the number of distinct signal tokens, since each new token
            // either enters both dictionaries or ends the method.
            string csCode = code.GetSource(m_dictSignal.Count, sbSource.ToString(), sbSignalSource.ToString());

            m_CreateAssembly.CompileMyCode(csCode);

            m_IsSuccee = m_CreateAssembly.m_IsSuccee;
            if (m_IsSuccee)
            {
                // The instance and method are kept so that GetResult can invoke them repeatedly
                // without recompiling.
                myInstance = m_CreateAssembly.m_Assembly.CreateInstance("MyCompute.Funtionclass");
                m_methodinfo = myInstance.GetType().GetMethod("Fun1");
            }
        }

        public float[] GetResult()
        {
            object[] param;

            if (!m_IsSuccee)
            {
                return m_buffer;
            }

            float val = 0;

            for (int i = 0; i < m_buffer.Length; i++)
            {
                param = null;
                // With no sources, param stays null and Fun1 is invoked without arguments.
                // Otherwise the k-th added array supplies the k-th argument, read at the same
                // index i, so each array needs at least as many elements as the buffer.
                if (lsSource.Count > 0)
                {
                    param = new object[lsSource.Count];
                    for (int k = 0; k < lsSource.Count; k++)
                    {
                        if (lsSource[k] != null)
                        {
                            param[k] = lsSource[k][i];
                        }
                        else
                        {
                            // A null source contributes 0 at every point instead of stopping the
                            // evaluation.
                            param[k] = 0f;
                        }
                    }
                }

                val = Convert.ToSingle(m_methodinfo.Invoke(myInstance, param));
                // Infinity or NaN is stored as 0, so the buffer holds only finite values.
                m_buffer[i] = Single.IsInfinity(val) || Single.IsNaN(val) ? 0 : val;
            }



            return m_buffer;
        }

        public void SetDataCount(int dataCount)
        {

            // Reallocates only when the buffer is missing or the size changes. With an unchanged
            // size the same array is kept, and its old values stay until GetResult overwrites
            // them.
            if (m_buffer == null)
            {
                m_buffer = new float[dataCount];
            }
            else if (dataCount != m_nDataCount)
            {
                m_buffer = new float[dataCount];
            }
            m_nDataCount = dataCount;
        }

    }
}
