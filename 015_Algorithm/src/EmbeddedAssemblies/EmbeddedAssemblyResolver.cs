/*
 * Loads assemblies the runtime cannot find from resources embedded in this assembly. Register
 * attaches one instance to AppDomain.AssemblyResolve. On each request the name is cut to its short
 * name, hashed into a resource name, and the resource bytes are loaded and cached by short name.
 * The cache is then read for the result.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System;

namespace EmbeddedAssemblies
{
    class EmbeddedAssemblyResolver
    {
        private Hashtable loadedAssemblies;
        private static bool registered;
        public EmbeddedAssemblyResolver()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.AssemblyResolve += new ResolveEventHandler(this.OnAssemblyResolve);
        }


        internal static void Register()
        {
            if (!EmbeddedAssemblyResolver.registered)
            {
                registered = true;
                new EmbeddedAssemblyResolver();
            }
        }
        private Assembly OnAssemblyResolve(Object sender, ResolveEventArgs args)
        {
            if (loadedAssemblies == null)
            {
                loadedAssemblies = new Hashtable();
            }
            Assembly result = null;

            // The cache is keyed by short name, so a request for another version or culture of the
            // same name gets the first assembly loaded.
            if (this.loadedAssemblies[this.GetShortName(args.Name.Trim())] == null)
            {
                try
                {
                    RSACryptoServiceProvider.UseMachineKeyStore = true;
                    MD5 md5 = new MD5CryptoServiceProvider();
                    Byte[] nameBytes = Encoding.Unicode.GetBytes(this.GetShortName(args.Name.Trim()));
                    // The resource name is a fixed prefix plus the Base64 MD5 hash of the UTF-16
                    // short name, so embedded resources must be named the same way.
                    string resourceName = "b0494a1f-4bd3-" + Convert.ToBase64String(md5.ComputeHash(nameBytes));
                    Stream stream = typeof(EmbeddedAssemblyResolver).Assembly.GetManifestResourceStream(resourceName);
                    if (stream != null)
                    {
                        try
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            reader.BaseStream.Position = 0;
                            byte[] image = new byte[stream.Length];
                            reader.Read(image, 0, image.Length);
                            reader.Close();
                            Assembly assembly = Assembly.Load(image);
                            // The key comes from the loaded assembly's own name. If it differs
                            // from the requested short name, the lookup below misses and null is
                            // returned. A duplicate key makes Hashtable.Add throw, and the empty
                            // catch swallows it.
                            this.loadedAssemblies.Add(this.GetShortName((assembly.FullName).Trim()), assembly);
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

            string requestedName = "";
            string shortName = "";
            try
            {
                requestedName = args.Name.Trim();
                shortName = this.GetShortName(requestedName);
                if (this.loadedAssemblies[shortName] != null)
                    result = ((Assembly)(this.loadedAssemblies[shortName]));
            }
            catch
            {
            }
            // Null tells the runtime this handler could not resolve the name.
            return result;
        }

        private string GetShortName(string fullName)
        {

            string newName = fullName.Trim();
            int commaIndex = newName.IndexOf(',');
            if (commaIndex >= 0)
                newName = newName.Substring(0, commaIndex);

            return newName;
        }

    }
}
