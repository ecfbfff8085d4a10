using System;
using System.Text;

namespace FuntionLib
{
    /// <summary>
    /// 生成交给 CreateAssembly 编译的C#源码：公式计算类 MyCompute.Funtionclass，以及用户自定义函数的检查类
    /// </summary>
    public class CodeString
    {
        /// <summary>
        /// 两种源码共用的引用，用户函数在检查时与计算时看到的名字相同
        /// </summary>
        private const string USINGS = "using System;\r\nusing System.Collections.Generic;\r\nusing System.Text;\r\n";

        /// <summary>
        /// 公式计算源码：参数 S1..Sn（float，与 CalUnit 传入的采样值一致），Fun1 返回公式的值
        /// </summary>
        /// <param name="paramCount">信号个数</param>
        /// <param name="expression">已转换的C#表达式</param>
        /// <param name="funSources">公式用到的自定义函数体</param>
        public string GetSource(int paramCount, string expression, string funSources)
        {
            StringBuilder sb = new StringBuilder(USINGS);
            sb.AppendLine("namespace MyCompute");
            sb.AppendLine("{");
            sb.AppendLine("    public class Funtionclass");
            sb.AppendLine("    {");
            sb.AppendLine(funSources);
            sb.Append("        public double Fun1(");
            for (int i = 1; i <= paramCount; i++)
            {
                sb.Append(i > 1 ? ", float S" : "float S").Append(i);
            }
            sb.AppendLine(")");
            sb.AppendLine("        {");
            sb.AppendLine("            return " + expression + ";");
            sb.AppendLine("        }");
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// 自定义函数的检查源码：用户输入从第8行开始，编译错误行号减7即为用户所写的行
        /// </summary>
        /// <param name="className">函数名称</param>
        /// <param name="strfun">用户输入的函数</param>
        public string GetBaseSource(string className, string strfun)
        {
            StringBuilder sb = new StringBuilder(USINGS);
            sb.AppendLine("namespace MyCompute");
            sb.AppendLine("{");
            // 类名不能与函数同名（CS0542），故加前缀
            sb.AppendLine("    public class Define_" + className);
            sb.AppendLine("    {");
            sb.AppendLine(strfun);
            sb.AppendLine("    }");
            sb.AppendLine("}");
            return sb.ToString();
        }
    }
}
