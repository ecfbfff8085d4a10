/*
 * Installs an AssemblyResolve handler that supplies assemblies stored as manifest resources inside
 * this assembly. LoadAssemlby creates the AssemblyLoad instance whose constructor subscribes
 * CurrentAssemblyResolve. When the runtime cannot find an assembly, the handler reduces the
 * requested name to its simple name with GetKey and hashes it with MD5 to form a resource name. It
 * then loads the resource bytes with Assembly.Load, caches the result by simple name, and returns
 * the cached assembly or null.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DisplayCommon
{
    class AssemblyLoad
    {
        /// <summary>
        /// Maps simple assembly names (the text before the first comma) to loaded assemblies;
        /// created on the first resolve request.
        /// </summary>
        private Hashtable m_DllCaches;
        private static bool bIsLoad = false;

        public AssemblyLoad()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentAssemblyResolve);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LoadAssemlby()
        {
            // After the first call the static flag turns later calls into no-ops, so this path
            // subscribes the handler only once.
            if (!bIsLoad)
            {
                bIsLoad = true;
                new AssemblyLoad();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Assembly CurrentAssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (m_DllCaches == null)
            {
                m_DllCaches = new Hashtable();
            }

            if (m_DllCaches[GetKey(args.Name.Trim())] == null)
            {
                try
                {
                    RSACryptoServiceProvider.UseMachineKeyStore = true;
                    MD5 md5Hash = new MD5CryptoServiceProvider();
                    // The resource name is the fixed prefix plus the Base64 MD5 hash of the simple
                    // name's UTF-16 bytes, so embedded resources must be named the same way to be
                    // found.
                    byte[] bytValue = Encoding.Unicode.GetBytes(GetKey(args.Name.Trim()));
                    string strResourceName = "b0494a1f-4bd3-" + Convert.ToBase64String(md5Hash.ComputeHash(bytValue));

                    Stream resStream = typeof(AssemblyLoad).Assembly.GetManifestResourceStream(strResourceName);

                    // With no matching resource the cache stays unchanged and the method returns
                    // null.
                    if (resStream != null)
                    {
                        try
                        {
                            BinaryReader reader = new BinaryReader(resStream);
                            reader.BaseStream.Position = 0;
                            byte[] b = new byte[resStream.Length];
                            reader.Read(b, 0, b.Length);
                            reader.Close();

                            Assembly assembly = Assembly.Load(b);
                            // Stored under the loaded assembly's own simple name, while the lookup
                            // below uses the requested name, so the two must match for the
                            // assembly to be returned.
                            m_DllCaches.Add(GetKey(assembly.FullName.Trim()), assembly);
                        }
                        catch
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            string strKey = "";
            string strModuleName = "";
            Assembly assemblyObj = null;

            try
            {
                strModuleName = args.Name.Trim();
                strKey = GetKey(strModuleName);
                
                if (m_DllCaches[strKey] != null)
                {
                    assemblyObj = (Assembly)m_DllCaches[strKey];
                }
            }
            catch
            { 
            }
                
            // Null tells the runtime that this handler could not supply the assembly.
            return assemblyObj;
         }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetKey(string name)
        {
            string strModuleName = name.Trim();
            int index = strModuleName.IndexOf(',');
            if (index >= 0)
            {
                strModuleName = strModuleName.Substring(0, index);
            }

            return strModuleName;
        }
    }
}
