/*
 * Loads per-range correction tables from the subfolders of an "EISCoief" folder, then looks up
 * impedance and phase coefficients by range value and frequency. Init scans each subfolder whose
 * name parses as a positive float and builds an EISCoief from its Freq.txt, Phase.txt and Z.txt.
 * Only tables whose three lists are non-empty and equally long are kept. FindEISCoief takes the
 * first table whose range matches within 1e-6 and hands the frequency search to it. The table list
 * is static, so Init must run before any lookup, and calling Init again appends rather than
 * replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DrateZa
{
    public class EISCoiefMgr
    {
        /// <summary>
        /// Shared by all callers; only Init fills it, and nothing clears it.
        /// </summary>
        private static readonly List<EISCoief> EISCoiefs = new List<EISCoief>();

        /// <summary>
        /// 初始化系数文件夹路径
        /// </summary>
        /// <param name="elecChemistryFolderPath"></param>
        public static void Init(string elecChemistryFolderPath)
        {
            string folderPath = System.IO.Path.Combine(elecChemistryFolderPath, "EISCoief");
            if (false == System.IO.Directory.Exists(folderPath))
            {
                // A missing folder leaves the list empty, so every later lookup returns false with
                // the neutral defaults.
                return;
            }
            string[] folders = System.IO.Directory.GetDirectories(folderPath);
            foreach(string folder in folders)
            {
                // The range value is the text after the last backslash; for example, a folder
                // ending in "\10" gives range 10.
                string name = folder.Substring(folder.LastIndexOf("\\") + 1);
                float rand = 0f;
                if (float.TryParse(name, out rand) && rand > 0f)
                {
                    EISCoief info = new EISCoief(folder, rand);
                    // Tables with a missing file, or whose lists differ in length, are dropped
                    // without notice.
                    if (info.IsRight)
                    {
                        EISCoiefs.Add(info);
                    }
                }
            }
        }

        /// <summary>
        /// When no range matches, the outputs stay at Z 1 and phase 0. If two folders parse to the
        /// same range, the one added first wins.
        /// </summary>
        public static bool FindEISCoief(float rand, float freq, out float zCoief, out float phaseCoief)
        {
            bool isFind = false;
            zCoief = 1f;
            phaseCoief = 0f;
            foreach (EISCoief info in EISCoiefs)
            {
                if (Math.Abs(info.Rand - rand) <= 0.000001)
                {
                    isFind = info.FindEISCoief(freq, ref zCoief, ref phaseCoief);
                    break;
                }
            }
            return isFind;
        }
    }

    /// <summary>
    /// One correction table for a single range: three parallel lists read from text files in one
    /// folder and indexed by the same position.
    /// </summary>
    public class EISCoief
    {
        /// <summary>
        /// Caps the number of lines read per file; reading stops once a list holds this many
        /// values.
        /// </summary>
        private const int MaxCount = 10000;
        private float _Rand;
        private List<float> _ZCoief;
        private List<float> _PhaseCoief;
        private List<float> _Freq;

        public float Rand { get { return _Rand; } }
        public List<float> ZCoief { get { return _ZCoief; } }
        public List<float> PhaseCoief { get { return _PhaseCoief; } }
        public List<float> Freq { get { return _Freq; } }
        /// <summary>
        /// FindEISCoief reads all three lists with the same index, so it depends on this check
        /// holding.
        /// </summary>
        public bool IsRight
        {
            get
            {
                if (_ZCoief.Count > 0 &&
                    _ZCoief.Count == _PhaseCoief.Count &&
                    _ZCoief.Count == _Freq.Count)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        /// <summary>
        /// ReadData loads Freq, then Phase, then Z. It stops at the first file that is missing or
        /// empty, which leaves the later lists empty and IsRight false.
        /// </summary>
        public EISCoief(string folderPath, float rand)
        {
            _Rand = rand;
            _ZCoief = new List<float>();
            _PhaseCoief = new List<float>();
            _Freq = new List<float>();
            ReadData(folderPath);
        }

        /// <summary>
        /// 查找频率
        /// </summary>
        /// <param name="findFreq"></param>
        /// <param name="zCoief"></param>
        /// <param name="phaseCoief"></param>
        /// <returns></returns>
        public bool FindEISCoief(float findFreq, ref float zCoief, ref float phaseCoief)
        {
            // The first and last stored frequencies act as bounds, so the list is expected to be
            // ascending.
            bool isFind = false;
            // At or below the first frequency, Z is forced to 1 and the phase comes from the first
            // row. ReadData reverses file order, so this first row is the last line of Freq.txt.
            if (findFreq <= _Freq[0])
            {
                isFind = true;
                zCoief = 1f;
                phaseCoief = this.PhaseCoief[0];
            }
            else if (findFreq >= _Freq[_Freq.Count - 1])
            {
                isFind = true;
                zCoief = this.ZCoief[_Freq.Count - 1];
                phaseCoief=this.PhaseCoief[_Freq.Count - 1];
            }
            else
            {
                // Exact float equality, so only a value identical to a stored frequency matches
                // here.
                for (int i = 0; i < _Freq.Count; i ++)
                {
                    if (_Freq[i] == findFreq)
                    {
                        isFind = true;
                        zCoief = this.ZCoief[i];
                        phaseCoief = this.PhaseCoief[i];
                        break;
                    }
                }
                if (false == isFind)
                {
                    // Otherwise the nearer of the two bracketing frequencies is used, with ties
                    // going to the upper one. With stored 10 and 20, a query of 14 takes row 10
                    // and a query of 15 takes row 20.
                    for (int i = 0; i < _Freq.Count - 1; i++)
                    {
                        float srcFreq = _Freq[i];
                        float dstFreq = _Freq[i + 1];
                        if (findFreq > srcFreq && findFreq < dstFreq)
                        {
                            isFind = true;
                            if (Math.Abs(findFreq - srcFreq) < Math.Abs(findFreq - dstFreq))
                            {
                                zCoief = this.ZCoief[i];
                                phaseCoief = this.PhaseCoief[i];
                            }
                            else
                            {
                                zCoief = this.ZCoief[i + 1];
                                phaseCoief = this.PhaseCoief[i + 1];
                            }
                        }
                    }
                }
            }
            return isFind;
        }

        private void ReadData(string folderPath)
        {
            string filePath = System.IO.Path.Combine(folderPath, "Freq.txt");
            bool isOK = ReadData(filePath, ref _Freq);
            if (false == isOK)
            {
                return;
            }
            filePath = System.IO.Path.Combine(folderPath, "Phase.txt");
            isOK = ReadData(filePath, ref _PhaseCoief);
            if (false == isOK)
            {
                return;
            }
            filePath = System.IO.Path.Combine(folderPath, "Z.txt");
            isOK = ReadData(filePath, ref _ZCoief);
        }

        /// <summary>
        /// Reads one value per line until the first empty line or the end of the file, converting
        /// each line with ObdeVio.ExtFun.ToFloat.
        /// </summary>
        private bool ReadData(string filePath, ref List<float> lst)
        {
            if (false == System.IO.File.Exists(filePath))
            {
                return false;
            }
            System.IO.StreamReader sr = new System.IO.StreamReader(filePath);
            string line = sr.ReadLine();
            while (false == string.IsNullOrEmpty(line))
            {
                // Inserting at the front stores values in reverse file order, so a file listed
                // from high to low frequency becomes ascending in memory.
                lst.Insert(0, ObdeVio.ExtFun.ToFloat(line));
                line = sr.ReadLine();
                // The check runs after each insert, so at most MaxCount values are kept.
                if (lst.Count >= MaxCount)
                {
                    break;
                }
            }
            sr.Close();
            sr.Dispose();
            // Returns false when the file has no data lines, which also stops ReadData(folderPath)
            // before the next file.
            return (lst.Count > 0);
        }
    }

}
