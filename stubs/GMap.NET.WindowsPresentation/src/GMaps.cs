// Stands in for GMap.NET.GMaps, AccessMode, PureImageCache and Stuff.PingNetwork (GMap.NET.Core).
// The tile cache is a folder of tile files; a .gmdb file is taken here as a zip archive of that folder
// (the real library keeps both in SQLite).
using System;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;

namespace GMap.NET
{
    public enum AccessMode
    {
        ServerOnly,
        ServerAndCache,
        CacheOnly,
    }

    public class PureImageCache
    {
        public string CacheLocation { get; set; }

        /// <summary>Deletes the cached tiles written before date; returns how many were deleted.</summary>
        public int DeleteOlderThan(DateTime date, int? type)
        {
            if (!Directory.Exists(CacheLocation))
                return 0;
            int count = 0;
            foreach (string file in Directory.GetFiles(CacheLocation, "*", SearchOption.AllDirectories))
            {
                if (File.GetLastWriteTime(file) < date)
                {
                    File.Delete(file);
                    count++;
                }
            }
            return count;
        }
    }

    public class GMaps
    {
        public static readonly GMaps Instance = new GMaps();

        public GMaps()
        {
            PrimaryCache = new PureImageCache();
            PrimaryCache.CacheLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GMap.NET", "TileDBv5");
        }

        public AccessMode Mode { get; set; }
        public PureImageCache PrimaryCache { get; set; }

        /// <summary>Set while an import is to stop at its next tile.</summary>
        internal volatile bool ImportCanceled;

        public bool ImportFromGMDB(string file)
        {
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(file))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        if (ImportCanceled)
                            return false;
                        if (entry.Name.Length == 0)
                            continue;
                        string target = Path.Combine(PrimaryCache.CacheLocation, entry.FullName);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ExportToGMDB(string file)
        {
            try
            {
                if (!Directory.Exists(PrimaryCache.CacheLocation))
                    return false;
                if (File.Exists(file))
                    File.Delete(file);
                ZipFile.CreateFromDirectory(PrimaryCache.CacheLocation, file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class Stuff
    {
        public static bool PingNetwork(string hostNameOrAddress)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    return ping.Send(hostNameOrAddress, 3000).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
