/*
 * Keeps a table, m_DesOperators, for a swept algorithm. The table maps each source signal's serial
 * number to the serials of the output signals computed from it. The table is kept in step as
 * signals are loaded from XML, cloned, renamed, linked and removed. Linking a source creates one
 * output per enabled calculation flag and records it under the source serial, while linking a
 * rennelia signal creates a single swept-frequency output that is found through DesSignals instead
 * of the table. After each change to the links the code calls PrepareAlgModule to refresh
 * downstream subscriptions and, when offline, marks the signals unloaded and creates or opens the
 * algorithm file again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;

using ObdeVio;
using AnalysisInterface;
using DHCompute;
using Algorithm;

namespace Algorithm
{
    /// <summary>
    /// 掃描機演算法
    /// </summary>
    public partial class SweptAlgorithm : DHAlgorithm
    {
        /// <summary>
        /// Reads the swept settings from the XML node, namely the file name, the parameter block,
        /// the file suffix and one table entry per DesOperators element, and only then lets the
        /// base class load its own part from the same node.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
	public override void LoadDHAlgorithm(System.Xml.XmlNode node, string strDirectory, bool bNew, bool bRealTime)
        {
            XmlNode singlenode = node.SelectSingleNode(@"SweptFileName");
            if(singlenode!=null)   //其實沒太大意義
                m_FileName = singlenode.SelectSingleNode("@FileName").Value;

            singlenode = node.SelectSingleNode(@"SweptAlgParam");
            if (singlenode != null)
            {
                m_SweptAlgParam.ReadAlgParam(singlenode);
            }

            singlenode = node.SelectSingleNode(@"FileSuffix");
            if (singlenode != null)
            {
                m_FileSuffix = singlenode.InnerText;
            }
            // Each DesOperators element names a source by InputKeyID and its outputs by
            // OutputKeyID, OutputKeyID1, OutputKeyID2 and so on; DesCount says how many output
            // attributes to read, e.g. DesCount 3 reads OutputKeyID, OutputKeyID1 and
            // OutputKeyID2.
            XmlNodeList nodes = node.SelectNodes(@"DesOperators");
            int i, k, nCount;
            string strKeyID, strValueID;
            if (nodes != null)
            {
                for (k = 0; k < nodes.Count; k++)
                {
                    strValueID = "";
                    strKeyID = "";
                    ExtFun.GetValue(nodes[k], "InputKeyID", ref strKeyID);
                    ExtFun.GetValue(nodes[k], "OutputKeyID", ref strValueID);
                    // DesCount starts at 1, so an element without it reads only OutputKeyID and
                    // the loop below does not run.
                    nCount = 1;
                    ExtFun.GetValue(nodes[k], "DesCount", ref nCount);
                    SweptDesInfo sweptdesinfo = new SweptDesInfo();
                    // The entry is stored before any output is checked, so a source whose outputs
                    // are all empty still gets an empty entry; a later element with the same
                    // InputKeyID replaces the earlier entry.
                    m_DesOperators[strKeyID] = sweptdesinfo;
                    // An output is recorded only when both its serial and the source serial are
                    // non-empty.
                    if (strValueID != "" && strKeyID != "")
                    {
                        DesFile desProcess = new DesFile();
                        desProcess.m_DesSignalSerialNumber = strValueID;
                        sweptdesinfo.m_DesOperator.Add(desProcess);
                    }
                    for (i = 1; i < nCount; i++)
                    {
                        String strTempOut = "OutputKeyID" + i.ToString();
                        ExtFun.GetValue(nodes[k], strTempOut, ref strValueID);
                        if (strValueID != "" && strKeyID != "")
                        {
                            DesFile desProcess = new DesFile();
                            desProcess.m_DesSignalSerialNumber = strValueID;
                            sweptdesinfo.m_DesOperator.Add(desProcess);
                        }
                    }
                }
            }
            base.LoadDHAlgorithm(node, strDirectory, bNew, bRealTime);
        }

        /// <summary>
        /// Rewrites the table after cloning, where dictionary maps each old serial to the signal
        /// that replaces it. A source whose old serial is not in dictionary is dropped with all its
        /// outputs, and inside a kept source an output whose serial is not in dictionary is
        /// dropped. Every old DesFile has its target file closed, and the table is rebuilt from new
        /// DesFile objects holding only the new output serials.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReplaceSourceSignalAfterClone(Dictionary<string, Signal> dictionary)
        {
            base.ReplaceSourceSignalAfterClone(dictionary);
            // dict maps each new source serial to a map from old output serial to new output
            // serial; only the new output serials are used when rebuilding.
            Dictionary<string, Dictionary<string, string>> dict = new Dictionary<string, Dictionary<string, string>>();
            foreach (KeyValuePair<string, SweptDesInfo> k in m_DesOperators)
            {
                SweptDesInfo info = k.Value;
                string strsourceserial = "";
                Dictionary<string, string> soluRel = new Dictionary<string, string>();
                if (dictionary.ContainsKey(k.Key))
                {
                    strsourceserial = dictionary[k.Key].GetSerialNumber();
                }
                foreach(DesFile des in info.m_DesOperator)
                {
                    if(dictionary.ContainsKey(des.m_DesSignalSerialNumber))
                    {
                        string strDes = dictionary[des.m_DesSignalSerialNumber].GetSerialNumber();
                        soluRel[des.m_DesSignalSerialNumber] = strDes;
                    }
                    des.m_TargetOperator.CloseFile();
                }
                // If two old sources resolve to the same new serial, the later one overwrites the
                // earlier in dict.
                if(strsourceserial != "")
                    dict[strsourceserial] = soluRel;
            }
            // The table is cleared only after the loop above, because that loop enumerates
            // m_DesOperators and a dictionary cannot be changed while it is being enumerated.
            m_DesOperators.Clear();
            foreach (KeyValuePair<string,Dictionary<string,string>> dictcp in dict)
            {
                SweptDesInfo info = new SweptDesInfo();
                m_DesOperators[dictcp.Key] = info;
                foreach(KeyValuePair<string,string> desser in dictcp.Value)
                {
                    DesFile destmp = new DesFile();
                    destmp.m_DesSignalSerialNumber = desser.Value;
                    info.m_DesOperator.Add(destmp);
                }
            }
            // With the rebuilt table the downstream subscriptions are refreshed and the file under
            // m_AlgDir is created or opened again.
            PrepareAlgModule(false, true);
            CreateOrOpenFile(m_AlgDir, true);
        }
        /// <summary>
        /// Does the same rewrite as ReplaceSourceSignalAfterClone, but the old-to-new mapping comes
        /// as two parallel lists: sourceserials[j] is replaced by signals[j], and the first
        /// matching index wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ReplaceSourceSignalAfterCloneOtherRun(List<string> sourceserials, List<Signal> signals, ILookupSignal look, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            base.ReplaceSourceSignalAfterCloneOtherRun(sourceserials, signals, look, sourceTimeAnalysis, desTimeAnalysis);
            Dictionary<string, Dictionary<string, string>> dict = new Dictionary<string, Dictionary<string, string>>();
            foreach (KeyValuePair<string, SweptDesInfo> k in m_DesOperators)
            {
                SweptDesInfo info = k.Value;
                string strsourceserial = "";
                Dictionary<string, string> soluRel = new Dictionary<string, string>();
                for (int j = 0; j < sourceserials.Count; j++)
                {
                    if (sourceserials[j] == k.Key)
                    {
                        strsourceserial = signals[j].GetSerialNumber();
                        break;
                    }
                }
                // A source missing from the lists is kept only if look finds it, it is a
                // time-analysis signal, and Signal.FindSignal resolves it for the destination
                // analysis; otherwise the entry is dropped.
                if (strsourceserial == "")
                {
                    Signal pSignal = look.FindSignal(k.Key);
                    // A key that look cannot find leaves the source unresolved, so the entry is
                    // dropped.
                    bool bIsTimeSignal = pSignal != null && sourceTimeAnalysis.IsTimeAnalysisSignal(pSignal.GetSignalType());
                    if (bIsTimeSignal == true)
                    {
                        pSignal = Signal.FindSignal(pSignal.GetSignalType(), k.Key, look, sourceTimeAnalysis, desTimeAnalysis);
                        if (pSignal != null)
                        {
                            strsourceserial = pSignal.GetSerialNumber();
                        }
                    }
                }
                // Outputs are resolved only through the two lists, with no time-analysis fallback,
                // so an output missing from sourceserials is dropped even when its source is kept.
                foreach (DesFile des in info.m_DesOperator)
                {
                    for (int j = 0; j < sourceserials.Count; j++)
                    {
                        if (sourceserials[j] == des.m_DesSignalSerialNumber)
                        {
                            string strDes = signals[j].GetSerialNumber();
                            soluRel[des.m_DesSignalSerialNumber] = strDes;
                            break;
                        }
                    }
                    des.m_TargetOperator.CloseFile();
                }
                if (strsourceserial != "")
                    dict[strsourceserial] = soluRel;
            }
            m_DesOperators.Clear();
            foreach (KeyValuePair<string, Dictionary<string, string>> dictcp in dict)
            {
                SweptDesInfo info = new SweptDesInfo();
                m_DesOperators[dictcp.Key] = info;
                foreach (KeyValuePair<string, string> desser in dictcp.Value)
                {
                    DesFile destmp = new DesFile();
                    destmp.m_DesSignalSerialNumber = desser.Value;
                    info.m_DesOperator.Add(destmp);
                }
            }
            PrepareAlgModule(false, true);
            CreateOrOpenFile(m_AlgDir, true);
        }
    

        /// <summary>
        /// When a source's serial changes, its entry is moved from the old serial in e.strData to
        /// the new one; the output serials inside the entry are left as they are, and a source with
        /// no entry is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void signal_EventSignalSerialChanged(object sender, SignalInfoChangeEventArgs e)
        {
            if (m_DesOperators.ContainsKey(e.strData))
            {   
                SweptDesInfo info = m_DesOperators[e.strData];
                m_DesOperators.Remove(e.strData);              
                m_DesOperators[e.datachangesignal.GetSerialNumber()] = info;
            }            
        }
        
        /// <summary>
        /// Starts from the base clone and gives it its own copies of the parameters and of each
        /// SweptDesInfo, keyed by the same source serials, so the copy's table still names the
        /// original sources.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DHAlgorithm Clone(Group cloneParentGroup, PassParam passparam, string strDirectory, bool bNew)
        {
            SweptAlgorithm cloneMain = (SweptAlgorithm)base.Clone(cloneParentGroup, passparam, strDirectory, bNew);
            cloneMain.m_SweptAlgParam = m_SweptAlgParam.Clone();
            //目标订阅类也克隆
            cloneMain.m_FileSuffix = m_FileSuffix;
            cloneMain.m_FileName = m_FileName;
            foreach(KeyValuePair<string, SweptDesInfo> pair in m_DesOperators)
            {
                SweptDesInfo info = pair.Value;
                cloneMain.m_DesOperators[pair.Key] = info.Clone();
            }
            return cloneMain;
        }

        /// <summary>
        /// 获得关联的目标信号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Signal> GetDesSignal(Signal sourceSignal)
        {
            // Returns an empty list when the source has no entry; otherwise the outputs that
            // FindDesSignal can still resolve, skipping missing ones, followed by the
            // swept-frequency output. That output is not stored per source, so it is appended for
            // any linked source.
            List<Signal> list = new List<Signal>();
            string strKey = sourceSignal.GetSerialNumber();
            if (m_DesOperators.ContainsKey(strKey) == false)
            {
                return list;
            }

            SweptDesInfo info = m_DesOperators[sourceSignal.GetSerialNumber()];
            for (int i = 0; i < info.m_DesOperator.Count; i++)
            {
                Signal des = FindDesSignal(info.m_DesOperator[i].m_DesSignalSerialNumber);
                if (des != null)
                {
                    list.Add(des);
                }
            }

            SweptFreqSignal freTmp = FindSweptFreqSignal();
            if (freTmp != null)
            {
                list.Add(freTmp);
            }
            return list;
        }

        // 特殊功能

        [MethodImpl(MethodImplOptions.NoInlining)]
        //添加
        public SweptSignal AddInPutSignal(Signal signal)
        {
            // Only forwards to LinkSourceSignal, so a null or invalid signal gives null and is not
            // added.
            return LinkSourceSignal(signal);
        }
        
        [MethodImpl( MethodImplOptions.NoInlining )]
	public Signal GetAssicateRenneliaSignal()
        {
            List<Signal> signallist = SourceSignals;
            // The rennelia is picked as the first source that is a rotate-speed signal; null if
            // there is none.
            Signal signal = signallist.Where(IsRenneliaSignal).FirstOrDefault();
            return signal;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
	private SweptFreqSignal FindSweptFreqSignal()
        {
            // Returns the first entry of DesSignals that is a SweptFreqSignal, or null when the
            // list is empty or holds none.
            if (DesSignals.Count != 0)
            {
                for (int i = 0; i < DesSignals.Count; i++)
                {
                    SweptFreqSignal freTmp = DesSignals[i] as SweptFreqSignal;
                    if (freTmp != null)
                    {
                        return freTmp;
                    }

                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// 将Source和计算类连接起来
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
	protected SweptSignal LinkSourceSignal(Signal sourcesignal)
        {
            SweptSignal sweapSignal = null;
            // A null or invalid source returns null before anything is added.
            if (sourcesignal == null) return null;
            if (sourcesignal.IsSignalValid() == false)
            {
                return null;
            }
            AddSourceSignal(sourcesignal);
            // Each enabled flag creates its own output through CreateSignal, in the order linear
            // match, filter, equal match, quadratic match, harmonic, and only the last one is
            // returned. For example, with m_CalAve and m_CalPeak set, two outputs are made and the
            // quadratic-match one is returned. With no flag set, the source is still added and
            // null is returned.
            if (m_SweptAlgParam.m_CalAve)
            {
                sweapSignal = CreateSignal(sourcesignal, SaoPinCalMethod.SAO_PIN_LINEARMATCH);
            }
            if (m_SweptAlgParam.m_CalFilter)
            {
                sweapSignal = CreateSignal(sourcesignal, SaoPinCalMethod.SAO_PIN_FILTER);
            }
            if (m_SweptAlgParam.m_CalRms)
            {
                sweapSignal = CreateSignal(sourcesignal, SaoPinCalMethod.SAO_PIN_EQUALMATCH);
            }
            if (m_SweptAlgParam.m_CalPeak)
            {
                sweapSignal = CreateSignal(sourcesignal, SaoPinCalMethod.SAO_PIN_QUADRATICMATCH);
            }
            if (m_SweptAlgParam.m_CalHarmonic)
            {
                sweapSignal = CreateSignal(sourcesignal, SaoPinCalMethod.SAO_PIN_HARMONIC);
            }
            return sweapSignal;
        }

        //添加转速信号
        [MethodImpl( MethodImplOptions.NoInlining )]
	public SweptFreqSignal LinkRenneliaSignal(Signal signal)
        {
            // The rennelia source gets a single swept-frequency output that is not recorded in
            // m_DesOperators; FindSweptFreqSignal finds it later through DesSignals.
            SweptFreqSignal sweapFreSignal = null;
            AddSourceSignal(signal);
            sweapFreSignal = CreateSweptFreq(signal);
            PrepareAlgModule(false, true);
            // Offline, the signal status is set to unloaded and the file is created or opened;
            // online, only the subscriptions are refreshed.
            if (m_IsOnLineStatus == false)
            {
                SetAlgSignalStatus((int)SignalStatus.SIGNAL_STATUS_UNLOADED);
                CreateOrOpenFile(m_AlgDir, true);
            }
             
            return sweapFreSignal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 转速改变掃描
        /// </summary>
        public void ChangeRenneliaSignal(Signal signal,Signal newsignal)
        {
            // The new rennelia is moved to the front of the source list, so the rennelia stays first
            // among the sources.
            if (SourceSignals.Contains(newsignal) == false)
            {
                // The old rennelia is removed only when the new one is not a source yet; if
                // newsignal is already linked, signal stays among the sources.
                DeleteSourceSignal(signal);
                AddSourceSignal(newsignal);
                if (SourceSignals.Remove(newsignal))
                {
                    SourceSignals.Insert(0, newsignal);
                }
            }
            // Only the swept-frequency output is renamed; outputs linked to other sources keep
            // their names.
            SweptFreqSignal sweepfreq = FindSweptFreqSignal();
            if (sweepfreq != null)
            {
                //根据signal换成newsignal
                string titlestr = signal.GetName();
                string oldtitle = sweepfreq.GetName(), head, tail;
                string newtitle = "";
                // The output name is changed only if it is longer than the old rennelia name and
                // contains it; only the first match is replaced, e.g. "RPM1 Sweep" with RPM1 to
                // RPM2 gives "RPM2 Sweep".
                if (oldtitle.Length > titlestr.Length)
                {
                    int index = oldtitle.IndexOf(titlestr, 0);
                    if (index != -1)
                    {
                        head = oldtitle.Substring(0, index);
                        tail = oldtitle.Substring(index + titlestr.Length);
                        newtitle = head + newsignal.GetName() + tail;
                        sweepfreq.ChangeSignalName(newtitle);
                    }
                }
            }
            // The parameter files are reset even when the name is not changed, because the rennelia
            // input has changed.
            AllParamSignalFileReset();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected SweptSignal CreateSignal(Signal sourceSignal,SaoPinCalMethod method)
        {
            // Makes one output for the given calculation method and appends its serial to the
            // source's entry, creating the entry on first use, so repeated calls for one source
            // collect all its outputs under one key. Each call refreshes subscriptions and,
            // offline, reopens the file, so linking with several flags does this once per output.
            SweptSignal sweapSignal;
            SweptDesInfo sweptDesInfo;
            sweapSignal = CreateSweptSignal(sourceSignal, (int)method);
            if (!m_DesOperators.ContainsKey(sourceSignal.GetSerialNumber()))
            {
                sweptDesInfo = new SweptDesInfo();               
                m_DesOperators[sourceSignal.GetSerialNumber()] = sweptDesInfo;
            }
            else
            {
                sweptDesInfo = m_DesOperators[sourceSignal.GetSerialNumber()];
            }
            DesFile desProcess = new DesFile();
            desProcess.m_DesSignalSerialNumber = sweapSignal.GetSerialNumber();
            sweptDesInfo.m_DesOperator.Add(desProcess);
            PrepareAlgModule(false, true); //刷新该算法后续的算法订阅
            if (m_IsOnLineStatus == false)
            {
                SetAlgSignalStatus((int)SignalStatus.SIGNAL_STATUS_UNLOADED);
                CreateOrOpenFile(m_AlgDir, true);
            }
            return sweapSignal;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DelSourceSignal(Signal signal)
        {
            // For a linked source, closes each output's target file when there is one, deletes
            // each output signal and removes the entry. The source itself is then deleted and the
            // module refreshed even when it had no entry, and a null signal does nothing.
            string strKey;            
            SweptDesInfo info;
            Signal tmpdes;
            if (signal != null)
            {
                strKey = signal.GetSerialNumber();
                if (m_DesOperators.ContainsKey(strKey))
                {
                    info = m_DesOperators[strKey];
                    foreach (DesFile des in info.m_DesOperator)
                    {
                        if (des.m_TargetOperator != null)
                        {
                            des.m_TargetOperator.CloseFile();
                        }
                        tmpdes = FindDesSignal(des.m_DesSignalSerialNumber);
                        DelDesSignal(tmpdes);
                    }
                    m_DesOperators.Remove(strKey);
                }                
                DeleteSourceSignal(signal);
                PrepareAlgModule(false, true);
            }
        }
    }
}
