/*
 * Compiles a string of C# source into an in-memory class library with the CodeDom C# provider and
 * keeps the outcome in the public fields. Each compile method overwrites the assembly and success
 * flag, so callers read those fields right after the call. On failure the assembly is null and the
 * flag is false. The errors are flattened into one text message, and the second method also hands
 * the raw collection back through its ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using Microsoft.CSharp;
using System.Reflection;
using System.CodeDom.Compiler;
using System.CodeDom;

namespace FuntionLib
{
    public class CreateAssembly
    {
        /// <summary>
        /// Holds the last successfully compiled assembly, or null after a failed compile.
        /// </summary>
        public Assembly m_Assembly;
        public bool m_IsSuccee;
        /// <summary>
        /// Set only when a compile fails.
        /// </summary>
        public String m_errorMessage;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompileMyCode(String sourceFile)
        {
            CodeDomProvider objCodeCompiler = new Microsoft.CSharp.CSharpCodeProvider();
            CompilerParameters objCompilerParameters = new CompilerParameters();
            objCompilerParameters.GenerateExecutable = false;
            objCompilerParameters.IncludeDebugInformation = true;
            objCompilerParameters.ReferencedAssemblies.AddRange(new string[] { "System.dll" });
            objCompilerParameters.GenerateInMemory = true;
            objCompilerParameters.TreatWarningsAsErrors = false;

            // The parameter is passed as source text, not read as a file path. With only
            // System.dll referenced, source that uses types from other assemblies fails to
            // compile.
            CompilerResults cr = objCodeCompiler.CompileAssemblyFromSource(objCompilerParameters, new string[] { sourceFile });
            if (cr.Errors.HasErrors)
            {
                m_errorMessage = FormatErrors(cr.Errors);
                m_Assembly = null;
                m_IsSuccee = false;
                return;
            }
            m_Assembly = cr.CompiledAssembly;
            m_IsSuccee = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CompileMyDefineCode(String sourceFile, ref CompilerErrorCollection errors)
        {
            CodeDomProvider objCodeCompiler = new Microsoft.CSharp.CSharpCodeProvider();
            CompilerParameters objCompilerParameters = new CompilerParameters();
            objCompilerParameters.GenerateExecutable = false;
            objCompilerParameters.IncludeDebugInformation = true;
            objCompilerParameters.ReferencedAssemblies.AddRange(new string[] { "System.dll" });
            objCompilerParameters.GenerateInMemory = true;
            objCompilerParameters.TreatWarningsAsErrors = false;

            CompilerResults cr = objCodeCompiler.CompileAssemblyFromSource(objCompilerParameters, new string[] { sourceFile });
            if (cr.Errors.HasErrors)
            {
                // The caller's collection is replaced only on failure and left unchanged on
                // success.
                errors = cr.Errors;
                m_errorMessage = FormatErrors(cr.Errors);
                m_Assembly = null;
                m_IsSuccee = false;
                return;
            }
            m_Assembly = cr.CompiledAssembly;
            m_IsSuccee = true;
        }

        /// <summary>
        /// Writes one line per error, using CompilerError.ToString, which includes the file, line,
        /// error number and message.
        /// </summary>
        private static String FormatErrors(CompilerErrorCollection errors)
        {
            StringBuilder message = new StringBuilder();
            foreach (CompilerError error in errors)
            {
                message.AppendLine(error.ToString());
            }
            return message.ToString();
        }
    }
}
