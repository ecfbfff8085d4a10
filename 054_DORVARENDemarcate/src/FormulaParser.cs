/*
 * Evaluates an arithmetic formula held as text by rewriting the string again and again until one
 * number is left. Execute turns each '-' into '$' so that subtraction can be told apart from the
 * sign of a number. Calc then puts in the parameter values and replaces the right-most built-in
 * function call with its value until no calls remain. After that it collapses the innermost pair
 * of brackets, one pair at a time, and CalcExpress reduces the flat '+', '$', '*' and '/' text to
 * a single value. Function arguments are evaluated by calling Execute recursively, and the static
 * name list is shared by every call and refilled at the start of each Calc. ValidataFormula is a
 * separate syntax check that Execute does not call.
 */
using System;
using System.Collections.Generic;

namespace DORVAREN.Demarcate
{
    /// <summary>
    ///  表达式解析类
    /// </summary>
    public class FormulaParser
    {
        /// <summary>
        /// 求和函数
        /// </summary>
        public const string FUNCTION_SUM = "sum";

        /// <summary>
        /// 求平均数函数
        /// </summary>
        public const string FUNCTION_AVERAGE = "avg";

        /// <summary>
        /// 求最大值函数
        /// </summary>
        public const string FUNCTION_MAX = "max";

        /// <summary>
        /// 求最小值函数
        /// </summary>
        public const string FUNCTION_MIN = "min";

        /// <summary>
        /// 求绝对值函数
        /// </summary>
        public const string FUNCTION_ABS = "abs";

        /// <summary>
        /// 求余弦函数
        /// </summary>
        public const string FUNCTION_COS = "cos";

        /// <summary>
        /// 求反余弦函数
        /// </summary>
        public const string FUNCTION_ACOS = "acos";

        /// <summary>
        /// 求正弦函数
        /// </summary>
        public const string FUNCTION_SIN = "sin";

        /// <summary>
        /// 求反正弦函数
        /// </summary>
        public const string FUNCTION_ASIN = "asin";

        /// <summary>
        /// 求正切函数
        /// </summary>
        public const string FUNCTION_TAN = "tan";

        /// <summary>
        /// 求反正切函数
        /// </summary>
        public const string FUNCTION_ATAN = "atan";

        /// <summary>
        /// 求大于等于指定表达式的最小整数(向上舍入)
        /// </summary>
        public const string FUNCTION_CEILING = "ceiling";

        /// <summary>
        /// 小于等于指定表达式的最大整数(向下舍入)
        /// </summary>
        public const string FUNCTION_FLOOR = "floor";

        /// <summary>
        /// 求指数函数
        /// </summary>
        public const string FUNCTION_EXP = "exp";

        /// <summary>
        /// 求常用对数函数
        /// </summary>
        public const string FUNCTION_LG = "lg";

        /// <summary>
        /// 求对数函数
        /// </summary>
        public const string FUNCTION_LOG = "log";

        /// <summary>
        /// 求开平方函数
        /// </summary>
        public const string FUNCTION_SQRT = "sqrt";

        /// <summary>
        /// 求双曲余弦函数
        /// </summary>
        public const string FUNCTION_COSH = "cosh";

        /// <summary>
        /// 求双曲正弦函数
        /// </summary>
        public const string FUNCTION_SINH = "sinh";

        /// <summary>
        /// 求双曲正切
        /// </summary>
        public const string FUNCTION_TANH = "tanh";

        /// <summary>
        /// 求幂函数
        /// </summary>
        public const string FUNCTION_POW = "pow";

        /// <summary>
        /// 求取余函数
        /// </summary>
        public const string FUNCTION_MOD = "mod";
        

        /// <summary>
        /// 包含的所有的函数名称
        /// </summary>
        private static List<string> m_FunctionName = new List<string>();

        /// <summary>
        /// 解析表达式
        /// </summary>
        /// <param name="formulaExpression">表达式</param>
        /// <param name="parameters">参数</param>
        /// <returns>表达式的值</returns>
        public static float Execute(string formulaExpression, params FormulaParameter[] parameters)
        {
            // Spaces are removed and each '-' becomes '$' before parameters are put in. A '-' that
            // appears later inside a substituted value or a computed result is therefore read as
            // part of that number, not as an operator. For example, '3-x' with a value whose text
            // is '-2' becomes '3$-2', which CalcExpress splits into '3' and '-2' to give 5.
            string innerexp = formulaExpression.Replace("-", "$").Replace(" ", string.Empty); // $ 代表 - 
            return Calc(innerexp,parameters);
        }


        /// <summary>
        /// 计算表达式
        /// </summary>
        /// <param name="sFormula">表达式</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        private static float Calc( string sFormula, params FormulaParameter[] parameters)
        {
      
            // Names are replaced as plain text, in array order and with case counting, before the
            // formula is lower-cased. A name must match the formula's spelling exactly, and every
            // occurrence of that text is replaced.
            if (parameters != null)
            {
                foreach (FormulaParameter param in parameters)
                {
                    sFormula = sFormula.Replace(param.Name, param.ParameterValue.ToString());
                }
            }
            // Lower-casing happens after substitution so that function names match the lower-case
            // constants whatever case the caller used.
            sFormula = sFormula.ToLower();
            

            sFormula = sFormula.Replace(" ",string.Empty);
            // The shared name list is cleared and filled again on every call, including the
            // recursive calls made for function arguments.
            InitFunction();
            // Each pass replaces one call's text with its number and searches again. A nested call
            // such as 'sqrt(abs($4))' therefore becomes 'sqrt(4)', because abs of the argument
            // '$4' (that is, -4) is 4, and then becomes '2'.
            LastFunInfo oLastInfo = FindInnerFunction(sFormula);
            while (oLastInfo.m_bContainsFunction)
            {
                // Every name in the list has a case here. A name added to InitFunction without a
                // case would leave the text unchanged, so the same call would be found again and
                // the loop would not end.
                switch (oLastInfo.m_sFunctionName)
                {
                    case FUNCTION_SUM:
                        // Aggregates take any number of comma-separated arguments, each evaluated
                        // on its own. For example, 'max(1,2+3)' passes the array {1, 5}.
                        sFormula = CalcAggregationFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, FormulaMath.Sum);
                        break;

                    case FUNCTION_AVERAGE:
                        sFormula = CalcAggregationFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, FormulaMath.Avg);
                        break;

                    case FUNCTION_MAX:
                        sFormula = CalcAggregationFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, FormulaMath.Max);
                        break;

                    case FUNCTION_MIN:
                        sFormula = CalcAggregationFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, FormulaMath.Min);
                        break;

                    case FUNCTION_ABS:
                        // Single-argument functions run through the double overload that the
                        // delegate type selects, and the float argument is widened to double.
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Abs);
                        break;

                    case FUNCTION_ACOS:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Acos);
                        break;
                    case FUNCTION_ASIN:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Asin);
                        break;
                    case FUNCTION_ATAN:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Atan);
                        break;
                    case FUNCTION_COS:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Cos);
                        break;
                    case FUNCTION_SIN:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Sin);
                        break;
                    case FUNCTION_TAN:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Tan);
                        break;
                    case FUNCTION_CEILING:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Ceiling);
                        break;
                    case FUNCTION_FLOOR:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Floor);
                        break;
                    case FUNCTION_LG:
                        // 'lg' is the base-10 logarithm. 'log' is handled below as a two-argument
                        // call.
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Log10);
                        break;
                    case FUNCTION_EXP:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Exp);
                        break;
                    case FUNCTION_SQRT:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Sqrt);
                        break;
                    case FUNCTION_POW:
                        // pow splits its argument on ',' and uses the first two parts, so
                        // 'pow(2,3)' gives Math.Pow(2, 3) = 8.
                        sFormula = CalcDoubleParameterFunctionDelegate(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Pow);
                        break;
                    case FUNCTION_LOG:
                        // The second part is the base, so 'log(8,2)' gives Math.Log(8, 2) = 3.
                        sFormula = CalcDoubleParameterFunctionDelegate(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Log);
                        break;
                    case FUNCTION_COSH:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Cosh);
                        break;
                    case FUNCTION_SINH:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Sinh);
                        break;
                    case FUNCTION_TANH:
                        sFormula = CalcSingleParameterFunction(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, Math.Tanh);
                        break;
                    case FUNCTION_MOD:
                        sFormula = CalcDoubleParameterFunctionDelegate(oLastInfo.m_sFunctionName, oLastInfo.m_nLastFunctionPos, sFormula, FormulaMath.Mode);
                        break;
                        
                }

                oLastInfo = FindInnerFunction(sFormula);
            }

            // With no calls left, brackets are reduced innermost first. The last '(' and the first
            // ')' after it enclose text with no further brackets. For example, '((1+2)*3)' becomes
            // '(3*3)' and then '9'.
            int nLeftBracket = sFormula.LastIndexOf("(");
            while (nLeftBracket != -1)
            {
                int nRightBracket = sFormula.IndexOf(")", nLeftBracket);
                string sExpress = sFormula.Substring(nLeftBracket + 1, nRightBracket - nLeftBracket - 1);
                string sClone = sExpress.Clone() as string;
                // CalcExpress rewrites its copy through ref, while sExpress keeps the original
                // text that is needed to find what to replace.
                CalcExpress(ref sClone);

                // Every identical bracketed group is replaced at once, which holds because
                // identical text has the same value.
                sFormula = sFormula.Replace("(" + sExpress + ")", sClone);
                nLeftBracket = sFormula.LastIndexOf("(");
            }

            // The remaining text has no brackets. A leading '-' in the final text is the sign of a
            // negative result, not an operator.
            CalcExpress(ref  sFormula);
            return Convert.ToSingle(sFormula);
        }

        /// <summary>
        /// 计算参数为两个的函数委托
        /// </summary>
        /// <param name="sFunctionName">函数名称</param>
        /// <param name="nFunctionPos">函数的位置</param>
        /// <param name="sFormula">表达式</param>
        /// <param name="oFunction">函数委托</param>
        /// <returns></returns>
        private static string CalcDoubleParameterFunctionDelegate(string sFunctionName, int nFunctionPos, string sFormula, DoubleParameterFunctionDelegate oFunction)
        {
            // nFunctionRight holds the position of the call's '(' and nFunctionLeft the first ')'
            // after it. The text between them is the argument list.
            int nFunctionRight = sFormula.IndexOf("(", nFunctionPos);
            int nFunctionLeft = sFormula.IndexOf(")", nFunctionRight);
            string[] sParameters = new string[2];
            string sParamenter = sFormula.Substring(nFunctionRight + 1, nFunctionLeft - nFunctionRight - 1);
            // Only the first two comma-separated parts are evaluated, each as a complete formula
            // through Execute.
            sParameters = sParamenter.Split(',');
            float[] fValue = new float[2];
            fValue[0] = Execute(sParameters[0]);
            fValue[1] = Execute(sParameters[1]);

            double dbResult = oFunction(fValue[0], fValue[1]); 

            // The call text is rebuilt from the name and the argument and replaced wherever it
            // occurs, so repeated identical calls are all resolved in one pass. The position is
            // used only to find the brackets.
            string sInnerFunction = sFunctionName + "(" + sParamenter + ")";
            return sFormula.Replace(" ", string.Empty).Replace(sInnerFunction.Replace(" ", string.Empty), dbResult.ToString());
        }

        /// <summary>
        /// 计算单个参数函数委托
        /// </summary>
        /// <param name="sFunctionName">函数名称</param>
        /// <param name="nFunctionPos">函数所在的位置</param>
        /// <param name="sFormula">表达式</param>
        /// <param name="oFunction">函数委托</param>
        /// <returns>计算替换后的函数</returns>
        private static string CalcSingleParameterFunction(string sFunctionName, int nFunctionPos, string sFormula, SingleParameterFunctionDelegate oFunction)
        {
            // The argument is the text between the call's '(' and the first ')' that follows it.
            int nFunctionRight = sFormula.IndexOf("(", nFunctionPos);
            int nFunctionLeft = sFormula.IndexOf(")", nFunctionRight);
            string sParamenter = sFormula.Substring(nFunctionRight + 1, nFunctionLeft - nFunctionRight - 1);

            // The argument is evaluated as a full formula, so it may contain operators. For
            // example, 'sqrt(2*8)' evaluates '2*8' to 16 and yields 4.
            float fValue = Execute(sParamenter);

            double dbResult = oFunction(fValue);

            string sInnerFunction = sFunctionName + "(" + sParamenter + ")";
            // The double result is written back as text, and a negative value keeps its '-' sign,
            // which later steps read as part of the number.
            return sFormula.Replace(" ", string.Empty).Replace(sInnerFunction.Replace(" ", string.Empty), dbResult.ToString());
        }

        /// <summary>
        /// 计算聚合函数
        /// </summary>
        /// <param name="sFunctionName">函数名称</param>
        /// <param name="nFunctionPos">函数所在的位置</param>
        /// <param name="sFormula">表达式</param>
        /// <param name="oFunction">函数委托</param>
        /// <returns>计算替换后的函数</returns>
        private static string CalcAggregationFunction(string sFunctionName, int nFunctionPos, string sFormula, FormulaAggregation oFunction)
        {
            int nFunctionRight = sFormula.IndexOf("(", nFunctionPos);
            int nFunctionLeft = sFormula.IndexOf(")", nFunctionRight);
            string sParamenter = sFormula.Substring(nFunctionRight + 1, nFunctionLeft - nFunctionRight - 1);

            // A single argument gives a one-element array, so 'sum(5)' passes {5}.
            string[] aryParamenter = sParamenter.Split(',');
            float[] aryValue = new float[aryParamenter.Length];
            for (int index = 0; index < aryParamenter.Length; index++)
            {
                aryValue[index] = Execute(aryParamenter[index]);
            }

            float fValue = oFunction(aryValue);

            string sInnerFunction = sFunctionName + "(" + sParamenter + ")";
            // The aggregate returns a float, so its text is float formatting, unlike the double
            // results written by the other two helpers.
            return sFormula.Replace(" ", string.Empty).Replace(sInnerFunction.Replace(" ", string.Empty), fValue.ToString());
        }

        /// <summary>
        /// 寻找最内层函数
        /// </summary>
        /// <param name="sFormula">表达式</param>
        /// <returns>最内层函数轮廓信息</returns>
        private static LastFunInfo FindInnerFunction(string sFormula)
        {
            // With no match, the result keeps m_bContainsFunction false and position -1, which
            // ends Calc's loop.
            LastFunInfo oLastInfo = new LastFunInfo();
            
            foreach (string funName in m_FunctionName)
            {
                // Only the last occurrence of each name is examined. If it fails the checks below,
                // that name is skipped for this pass.
                int nPos = sFormula.LastIndexOf(funName);

                //应该找到最后面的一个
                if (nPos != -1)
                {
                    //前一个字符必须是 + * / $ , ( 当然长度不能为0
                    if (0 != nPos)
                    {
                        // This keeps a short name from matching inside a longer one. In 'acos(1)',
                        // the match of 'cos' at index 1 is preceded by 'a' and is skipped.
                        char cBefore = sFormula[nPos - 1];
                        if (
                            cBefore != '+' &&
                            cBefore != '*' &&
                            cBefore != '/' &&
                            cBefore != '$' &&
                            cBefore != ',' &&
                            cBefore != '('
                            )
                            continue;
                    }
                    //后面必须是 左括号
                    int nRight = sFormula.IndexOf("(", nPos);
                    // The '(' must follow the name directly. In 'cosh(1)', 'cos' is at 0 but '('
                    // is at 4, and 3 is not 4, so cos is skipped. With no '(' at all, nRight is -1
                    // and the check also fails.
                    if (funName.Length != (nRight - nPos))
                        continue;

                    oLastInfo.m_bContainsFunction = true;
                    // Among the names that pass, the one that starts furthest right wins. A call
                    // nested in another call's argument always starts after the outer name, so the
                    // innermost call is resolved first.
                    if (nPos > oLastInfo.m_nLastFunctionPos)
                    {
                        oLastInfo.m_sFunctionName = funName;
                        oLastInfo.m_nLastFunctionPos = nPos;
                    }
                }
            }
            return oLastInfo;
        }

        /// <summary>
        /// 获取所有函数
        /// </summary>
        private static void InitFunction()
        {
            // Clearing first stops the list from growing across calls. The order of names does not
            // change which call is chosen, because two different names cannot both pass at the
            // same position.
            m_FunctionName.Clear();
            m_FunctionName.Add(FormulaParser.FUNCTION_SUM);
            m_FunctionName.Add(FormulaParser.FUNCTION_AVERAGE);
            m_FunctionName.Add(FormulaParser.FUNCTION_MAX);
            m_FunctionName.Add(FormulaParser.FUNCTION_MIN);
            m_FunctionName.Add(FormulaParser.FUNCTION_ABS);
            m_FunctionName.Add(FormulaParser.FUNCTION_ACOS);
            m_FunctionName.Add(FormulaParser.FUNCTION_COS);
            m_FunctionName.Add(FormulaParser.FUNCTION_ASIN);
            m_FunctionName.Add(FormulaParser.FUNCTION_SIN);
            m_FunctionName.Add(FormulaParser.FUNCTION_ATAN);
            m_FunctionName.Add(FormulaParser.FUNCTION_TAN);
            m_FunctionName.Add(FormulaParser.FUNCTION_CEILING);
            m_FunctionName.Add(FormulaParser.FUNCTION_FLOOR);
            m_FunctionName.Add(FormulaParser.FUNCTION_EXP);
            m_FunctionName.Add(FormulaParser.FUNCTION_LG);
            m_FunctionName.Add(FormulaParser.FUNCTION_LOG);
            m_FunctionName.Add(FormulaParser.FUNCTION_SQRT);
            m_FunctionName.Add(FormulaParser.FUNCTION_POW);
            m_FunctionName.Add(FormulaParser.FUNCTION_COSH);
            m_FunctionName.Add(FormulaParser.FUNCTION_SINH);
            m_FunctionName.Add(FormulaParser.FUNCTION_TANH);
            m_FunctionName.Add(FormulaParser.FUNCTION_MOD);
        }
        
        /// <summary>
        /// 分析表达式 找出 + - * / $号
        /// </summary>
        /// <param name="sInputExpression">表达式</param>
        /// <returns>各种操作符及其索引</returns>
        private static Dictionary<int, CalcPosition> DistillSymbol(string sInputExpression)
        {
            // Each operator's character position is the key, and the stored value is its count
            // among the operators before it. That count equals the index of its left operand in
            // the array made by Split on the same four characters. For example, in '1+2*3' the '*'
            // at position 3 has count 1, so its operands are parts 1 and 2, which are '2' and '3'.
            Dictionary<int, CalcPosition> dicCalcPos = new Dictionary<int, CalcPosition>();
            int nIndex = 0;
            char[] aryExpression = sInputExpression.ToCharArray();
            for (int index = 0; index < aryExpression.Length; index++)
            {
                if (aryExpression[index] == '*')
                {
                    dicCalcPos.Add(index, new CalcPosition(nIndex, index, SymbolEnum.Multiply));
                    nIndex++; 
                }
                else if (aryExpression[index] == '/')
                {
                    dicCalcPos.Add(index, new CalcPosition(nIndex, index, SymbolEnum.Divide));
                    nIndex++; 
                }
                else if (aryExpression[index] == '+')
                {
                    dicCalcPos.Add(index, new CalcPosition(nIndex, index, SymbolEnum.Plus));
                    nIndex++; 
                }
                else if (aryExpression[index] == '$')
                {
                    dicCalcPos.Add(index, new CalcPosition(nIndex, index, SymbolEnum.Minus));
                    nIndex++; 
                }
            }
            return dicCalcPos;
        }
         
        /// <summary>
        /// 计算加减乘除表达式
        /// </summary>
        /// <param name="sInputExpression">表达式采用$取代了-和+-情况</param>
        private static void CalcExpress(ref string sInputExpression)
        {
            sInputExpression = sInputExpression.Replace(" " , string.Empty);
            // '-' here marks the sign inside number text, so two in a row are read as addition.
            sInputExpression = sInputExpression.Replace("--", "+");//考虑到-- - 的情况
            string[] sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
            // With at most one part, no operator is left and the text is already a single number,
            // possibly negative.
            if (sResults.Length <= 1)
                return;
            Dictionary<int, CalcPosition> dicSymbols = DistillSymbol(sInputExpression);
            // Multiplication and division come before addition and subtraction. While both remain,
            // the left-most goes first, so '8/2*2' becomes '4*2' and then 8.
            int nMultipy = sInputExpression.IndexOf("*");
            int nDivide = sInputExpression.IndexOf("/");

            while (nMultipy != -1 && nDivide != -1)
            {
                if (nMultipy < nDivide)//先乘法
                {
                    // The key looked up must be a current position. After each step the text, the
                    // operand array and the symbol map are all rebuilt, because the replacement
                    // shifts positions and counts.
                    CalcPosition calcPos = dicSymbols[nMultipy];
                    string sFirst = sResults[calcPos.m_nIndex];
                    string sSecond = sResults[calcPos.m_nIndex + 1];
                    float fvalue1 = Convert.ToSingle(sFirst);
                    float fvalue2 = Convert.ToSingle(sSecond);
                    float ret = fvalue1 * fvalue2;
                    // The step works by replacing the text 'a*b' with its product, which also
                    // rewrites any identical 'a*b' elsewhere in the text.
                    sInputExpression = sInputExpression.Replace(sFirst + "*" + sSecond, ret.ToString());

                    sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
                    dicSymbols = DistillSymbol(sInputExpression);
                }
                else
                {
                    CalcPosition calcPos = dicSymbols[nDivide];
                    string sFirst = sResults[calcPos.m_nIndex];
                    string sSecond = sResults[calcPos.m_nIndex + 1];
                    float fvalue1 = Convert.ToSingle(sFirst);
                    float fvalue2 = Convert.ToSingle(sSecond);
                    float ret = fvalue1 / fvalue2;
                    sInputExpression = sInputExpression.Replace(sFirst + "/" + sSecond, ret.ToString());
                    sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
                    dicSymbols = DistillSymbol(sInputExpression);
                    nDivide = sInputExpression.IndexOf("/");
                }
                nMultipy = sInputExpression.IndexOf("*");
                nDivide = sInputExpression.IndexOf("/");
            }

            // Once only one kind of operator remains, the same step repeats from left to right.
            while (nMultipy != -1)//先乘法
            {
                CalcPosition calcPos = dicSymbols[nMultipy];
                string sFirst = sResults[calcPos.m_nIndex];
                string sSecond = sResults[calcPos.m_nIndex + 1];
                float fvalue1 = Convert.ToSingle(sFirst);
                float fvalue2 = Convert.ToSingle(sSecond);
                float ret = fvalue1 * fvalue2;
                sInputExpression = sInputExpression.Replace(sFirst + "*" + sSecond, ret.ToString());
                nMultipy = sInputExpression.IndexOf("*");
                sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
                dicSymbols = DistillSymbol(sInputExpression);
            }

            while (nDivide != -1)
            {
                CalcPosition calcPos = dicSymbols[nDivide];
                string sFirst = sResults[calcPos.m_nIndex];
                string sSecond = sResults[calcPos.m_nIndex + 1];
                float fvalue1 = Convert.ToSingle(sFirst);
                float fvalue2 = Convert.ToSingle(sSecond);
                // A zero divisor follows float rules and gives Infinity or NaN, not an exception.
                float ret = fvalue1 / fvalue2;
                sInputExpression = sInputExpression.Replace(sFirst + "/" + sSecond, ret.ToString());
                sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
                dicSymbols = DistillSymbol(sInputExpression);
                nDivide = sInputExpression.IndexOf("/");
                
            }

            // Addition and subtraction share one precedence: while both remain, the left-most goes
            // first, so "1$2+3" is (1-2)+3 = 2 and "$1+2" is 1.
            int nPlus = sInputExpression.IndexOf("+");
            int nMinus = sInputExpression.IndexOf("$");
            while (nPlus != -1 && nMinus != -1)
            {
                bool bPlus = nPlus < nMinus;
                CalcPosition calcPos = dicSymbols[bPlus ? nPlus : nMinus];
                string sFirst = sResults[calcPos.m_nIndex];
                string sSecond = sResults[calcPos.m_nIndex + 1];
                float fvalue1 = string.IsNullOrEmpty(sFirst.Trim()) ? 0 : Convert.ToSingle(sFirst);
                float fvalue2 = Convert.ToSingle(sSecond);
                float ret = bPlus ? fvalue1 + fvalue2 : fvalue1 - fvalue2;
                sInputExpression = sInputExpression.Replace(sFirst + (bPlus ? "+" : "$") + sSecond, ret.ToString());
                sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
                dicSymbols = DistillSymbol(sInputExpression);
                nPlus = sInputExpression.IndexOf("+");
                nMinus = sInputExpression.IndexOf("$");
            }

            // Then only one kind of + or $ is left.
            while (nPlus != -1)
            {
                CalcPosition calcPos = dicSymbols[nPlus];
                string sFirst = sResults[calcPos.m_nIndex];
                string sSecond = sResults[calcPos.m_nIndex + 1];

                float fvalue1 = string.IsNullOrEmpty(sFirst.Trim()) ? 0 : Convert.ToSingle(sFirst);
                float fvalue2 = Convert.ToSingle(sSecond);
                float ret = fvalue1 + fvalue2;
                sInputExpression = sInputExpression.Replace(sFirst + "+" + sSecond, ret.ToString());
                nPlus = sInputExpression.IndexOf("+");
                sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
                dicSymbols = DistillSymbol(sInputExpression);
            }

            // nMinus is read again because the plus loop may have changed the text. For example,
            // '5$2$1' becomes '3$1' and then 2.
            nMinus = sInputExpression.IndexOf("$");
            while (nMinus != -1)
            {
                CalcPosition calcPos = dicSymbols[nMinus];
                string sFirst = sResults[calcPos.m_nIndex];
                string sSecond = sResults[calcPos.m_nIndex + 1];

                // An empty left operand, as with a leading '$', is taken as 0.
                float fvalue1 = string.IsNullOrEmpty(sFirst.Trim()) ? 0 : Convert.ToSingle(sFirst);
                float fvalue2 = Convert.ToSingle(sSecond);
                float ret = fvalue1 - fvalue2;
                sInputExpression = sInputExpression.Replace(sFirst + "$" + sSecond, ret.ToString());
                sResults = sInputExpression.Split(new char[] { '+', '$', '*', '/' });
                // A negative result such as "-3" is one part (the '-' is no operator here), so stop
                // once only a negative number remains.
                if (sInputExpression.StartsWith("-") && sResults.Length == 1)
                    return;
                dicSymbols = DistillSymbol(sInputExpression);
                nMinus = sInputExpression.IndexOf("$");
            }
            
        }



        /// <summary>
        /// 校验括号，错误的表达式为"（（）、）（（又不好说，检查检查)"
        /// </summary>
        /// <param name="sFormulaExpress"></param>
        /// <returns></returns>
        private static bool ValidataBracket(string sFormulaExpress)
        {
            // Only the totals are compared. The count goes up for '(' and down for ')', and the
            // text passes when the count ends at zero, whatever the order.
            int nLeftCount = 0;
            foreach (char sChar in sFormulaExpress)
            {
                if (sChar == '(')
                    nLeftCount++;
                else if (sChar == ')')
                    nLeftCount--;
            }
            if (nLeftCount != 0)
                return false;
            return true;
        }

        /// <summary> 
        /// 验证公式是否正确
        /// </summary>
        /// <param name="sFormulaExpress">表达式</param>
        /// <returns>是否正确</returns>
        public static bool ValidataFormula(string sFormulaExpress)
        {
            string sInnerString = sFormulaExpress.Replace(" ", string.Empty).Clone() as string;
            if (string.IsNullOrEmpty(sInnerString ) || string.IsNullOrEmpty(sInnerString.Trim()))
                return false;
            // The original text still has its spaces, but spaces do not change the bracket count.
            if (!ValidataBracket(sFormulaExpress))
                return false;
            // A leading '-' is allowed as a sign, while any other operator at the start is
            // rejected.
            if (sInnerString.StartsWith("*") || sInnerString.StartsWith("/") || sInnerString.StartsWith("+"))	//以 * 或 / 或 + 开头
                return false;
            if (sInnerString.EndsWith("+") || sInnerString.EndsWith("-") || sInnerString.EndsWith("*") || sInnerString.EndsWith("/"))	//以 + 或 - 或 * 或 / 结尾
                return false;
            // The text cannot end with an operator after the checks above, so the character after
            // each operator always exists and nPos + 1 stays in range. No operator may be followed
            // directly by another, so '2*-3' and '1--2' are rejected. Function names and numbers
            // are not checked.
            int nPos = sInnerString.IndexOf("+");
            while (nPos != -1)
            {
                char cNextChar = sInnerString[nPos + 1];
                switch (cNextChar)
                {
                    case '+':
                    case '-':
                    case '*':
                    case '/':
                        return false;
                
                }
                nPos = sInnerString.IndexOf("+", nPos + 1);
            }

            nPos = sInnerString.IndexOf("-");
            while (nPos != -1)
            {
                char cNextChar = sInnerString[nPos + 1];
                switch (cNextChar)
                {
                    case '+':
                    case '-':
                    case '*':
                    case '/':
                        return false;

                }
                nPos = sInnerString.IndexOf("-", nPos + 1);
            }

            nPos = sInnerString.IndexOf("*");
            while (nPos != -1)
            {
                char cNextChar = sInnerString[nPos + 1];
                switch (cNextChar)
                {
                    case '+':
                    case '-':
                    case '*':
                    case '/':
                        return false;

                }
                nPos = sInnerString.IndexOf("*", nPos + 1);
            }

            nPos = sInnerString.IndexOf("/");
            while (nPos != -1)
            {
                char cNextChar = sInnerString[nPos + 1];
                switch (cNextChar)
                {
                    case '+':
                    case '-':
                    case '*':
                    case '/':
                        return false;

                }
                nPos = sInnerString.IndexOf("/", nPos + 1);
            }
            
            return true;
        }

        /// <summary>
        /// 最内层函数轮廓
        /// </summary>
        private class LastFunInfo
        {
            /// <summary>
            /// 是否包含函数
            /// </summary>
            public bool m_bContainsFunction = false;

            /// <summary>
            /// 最内层函数名称
            /// </summary>
            public string m_sFunctionName = string.Empty;

            /// <summary>
            /// 最内层函数位置
            /// </summary>
            public int m_nLastFunctionPos = -1;
        }

        /// <summary>
        /// 计算位置
        /// </summary>
        private class CalcPosition
        {
            /// <summary>
            /// 本身保存的位置
            /// </summary>
            public int m_nIndex;

            /// <summary>
            /// 符号在字符串中的位置
            /// </summary>
            public int m_nPosition;

            /// <summary>
            /// 符号类型
            /// </summary>
            public SymbolEnum m_SymbolEnum;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="nIndex">序号</param>
            /// <param name="nPosition">位置</param>
            /// <param name="Symbol">符号枚举</param>
            public CalcPosition(int nIndex, int nPosition  , SymbolEnum Symbol)
            {
                // m_nIndex is the operator's count among the operators before it, which
                // CalcExpress uses as the index of its left operand.
                m_nIndex = nIndex;
                m_nPosition = nPosition;
                m_SymbolEnum = Symbol;
            }
        }

        /// <summary>
        /// These delegate types fix the double overloads of the Math methods passed in Calc, for
        /// example Math.Abs(double) rather than an integer overload.
        /// </summary>
        private delegate double SingleParameterFunctionDelegate(double dblValue);
        private delegate double DoubleParameterFunctionDelegate(double x, double y);
        
        /// <summary>
        /// 符号枚举
        /// </summary>
        private enum SymbolEnum
        {
            /// <summary>
            /// 加号
            /// </summary>
            Plus = 0,

            /// <summary>
            /// 减号
            /// </summary>
            Minus = 1,

            /// <summary>
            /// 乘号
            /// </summary>
            Multiply = 2,

            /// <summary>
            /// 除号
            /// </summary>
            Divide = 3,
        }
    }
}
