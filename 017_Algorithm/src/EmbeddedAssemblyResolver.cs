/*
 * Answers failed assembly loads in the current AppDomain with assemblies stored as manifest
 * resources of this assembly. Initialize builds one instance, guarded by a static flag, and the
 * constructor hooks OnAssemblyResolve to AssemblyResolve. For each request the handler cuts the
 * name to its short form. If nothing is cached under that short name, it finds a resource named by
 * a fixed prefix plus the Base64 MD5 of the name, loads the resource's bytes as an assembly and
 * caches the result. It then returns the cached entry or null. Each small static helper wraps one
 * framework call behind object-typed parameters.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
namespace Algorithm
{
    internal partial class EmbeddedAssemblyResolver
    {
        /// <summary>
        /// Maps short names (the text before the first comma) to loaded assemblies. It stays null
        /// until the first resolve request. Keys come from each loaded assembly's own FullName, not
        /// from the requested name.
        /// </summary>
        private Hashtable loadedAssemblies;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EmbeddedAssemblyResolver()
        {
            // InitializeInstance has an empty body, so this call has no effect.
            InitializeInstance(this);
            AppDomain domain = (AppDomain)GetCurrentDomain();
            // Every instance built adds one more handler, so only the Initialize guard keeps this
            // to a single registration.
            AddAssemblyResolveHandler(domain, new ResolveEventHandler(OnAssemblyResolve));
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
            // The flag is set before construction, so later calls do nothing even if the
            // constructor threw.
            if (!isInitialized)
            {
                isInitialized = true;
                new EmbeddedAssemblyResolver();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Lazy creation lets both the load and the lookup below assume a non-null table.
            if (this.loadedAssemblies == null)
            {
                this.loadedAssemblies = new Hashtable();
            }

            // Try load embedded assembly
            if (GetTableItem(this.loadedAssemblies, this.GetShortName((string)TrimText(GetRequestedName(args)))) == null)
            {
                // Any failure in this block is swallowed, including a missing resource, a bad
                // image or a duplicate key. Control then falls through to the lookup, which
                // returns null when nothing was cached.
                try
                {
                    // Changes the static RSACryptoServiceProvider.UseMachineKeyStore setting for
                    // the whole process, and the change stays in place after the handler returns.
                    SetUseMachineKeyStore(true);
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                    byte[] nameBytes = (byte[])GetTextBytes(GetUnicodeEncoding(), this.GetShortName((string)TrimText(GetRequestedName(args))));
                    string resourceName = "b0494a1f-4bd3-" + (string)ToBase64(ComputeHash(md5, nameBytes));
                    Stream stream = (Stream)GetResourceStream(typeof(EmbeddedAssemblyResolver).Assembly, resourceName);
                    // GetManifestResourceStream returns null when no resource has that name, and
                    // then nothing is loaded or cached.
                    if (stream != null)
                    {
                        try
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            // Rewinds to the start, so the buffer sized from Length receives the
                            // whole resource from offset 0.
                            SetPosition(GetBaseStream(reader), 0L);
                            byte[] rawAssembly = new byte[GetLength(stream)];
                            ReadBytes(reader, rawAssembly, 0, rawAssembly.Length);
                            // Closing the BinaryReader also closes the underlying resource stream.
                            CloseReader(reader);
                            // Assembly.Load(byte[]) loads the image from memory, so the result has
                            // no file location on disk.
                            Assembly assembly = (Assembly)LoadAssembly(rawAssembly);
                            // The key is the loaded assembly's own short name, so a later lookup
                            // finds the entry only when that name equals the requested short name.
                            AddTableItem(this.loadedAssemblies, this.GetShortName(((string)GetFullName(assembly)).Trim()), assembly);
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

            // Retrieve loaded assembly
            string requestedName = "";
            string shortName = "";
            Assembly result = null;
            try
            {
                // Reads args.Name directly and repeats the short-name reduction, so the key
                // matches the one checked before loading.
                requestedName = (string)TrimText(args.Name);
                shortName = this.GetShortName(requestedName);
                if (GetTableItem(this.loadedAssemblies, shortName) != null)
                {
                    result = (Assembly)GetTableItem(this.loadedAssemblies, shortName);
                }
            }
            catch
            {
            }
            // A null return leaves the load failure to the runtime, and it is also returned when
            // any step above threw.
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetShortName(string name)
        {
            string text = (string)TrimText(name);
            int commaIndex = IndexOfChar(text, ',');
            if (commaIndex >= 0)
            {
                text = (string)SubstringOf(text, 0, commaIndex);
            }
            return text;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCurrentDomain()
        {
            return AppDomain.CurrentDomain;
        }

        /// <summary>
        /// The arguments must really be an AppDomain and a ResolveEventHandler, or the casts throw
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddAssemblyResolveHandler(object domain, object handler)
        {
            ((AppDomain)domain).AssemblyResolve += (ResolveEventHandler)handler;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetRequestedName(object args)
        {
            return ((ResolveEventArgs)args).Name;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object TrimText(object text)
        {
            return ((string)text).Trim();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetTableItem(object table, object key)
        {
            return ((Hashtable)table)[key];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetUseMachineKeyStore(bool value)
        {
            // This is a static property, so every RSACryptoServiceProvider created afterwards in
            // the process is affected.
            RSACryptoServiceProvider.UseMachineKeyStore = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetUnicodeEncoding()
        {
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character, and this byte
            // form is what the resource names are derived from.
            return Encoding.Unicode;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetTextBytes(object encoding, object text)
        {
            return ((Encoding)encoding).GetBytes((string)text);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ComputeHash(object algorithm, object data)
        {
            return ((HashAlgorithm)algorithm).ComputeHash((byte[])data);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToBase64(object data)
        {
            // Standard Base64 can contain '+', '/' and '=', and these appear as they are in the
            // resource name.
            return Convert.ToBase64String((byte[])data);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetResourceStream(object assembly, object resourceName)
        {
            return ((Assembly)assembly).GetManifestResourceStream((string)resourceName);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetBaseStream(object reader)
        {
            return ((BinaryReader)reader).BaseStream;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPosition(object stream, long position)
        {
            ((Stream)stream).Position = position;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static long GetLength(object stream)
        {
            return ((Stream)stream).Length;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int ReadBytes(object reader, object buffer, int index, int count)
        {
            // Returns how many bytes were actually read, which may be fewer than count.
            return ((BinaryReader)reader).Read((byte[])buffer, index, count);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseReader(object reader)
        {
            ((BinaryReader)reader).Close();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LoadAssembly(object rawAssembly)
        {
            return Assembly.Load((byte[])rawAssembly);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFullName(object assembly)
        {
            return ((Assembly)assembly).FullName;
        }

        /// <summary>
        /// Hashtable.Add throws ArgumentException on a duplicate key, unlike assignment through the
        /// indexer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddTableItem(object table, object key, object value)
        {
            ((Hashtable)table).Add(key, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int IndexOfChar(object text, char value)
        {
            // Returns -1 when the character is absent, which leaves GetShortName's text unchanged.
            return ((string)text).IndexOf(value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object text, int startIndex, int length)
        {
            // With startIndex 0 and the comma's index as length, this keeps exactly the characters
            // before the comma.
            return ((string)text).Substring(startIndex, length);
        }

        /// <summary>
        /// Static flag that starts false and is shared by every caller of Initialize.
        /// </summary>
        private static bool isInitialized;
        // 混淆器生成的实例初始化辅助方法（原程序集中缺失），这里不做任何事
        internal static void InitializeInstance(object resolver) { }
    }
}
