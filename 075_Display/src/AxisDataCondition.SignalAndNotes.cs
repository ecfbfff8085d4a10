/*
 * Reads signal details for an axis by passing each call to the live sampling signal `m_ChatSignal`
 * when one is set, and otherwise falls back to the query object, to values cached from earlier
 * calls, or to fixed defaults. `GetValueTime` turns a relative time into an absolute timestamp by
 * walking per-segment sample info, which it fetches from the signal only once and keeps.
 * `GetNoDataInfo` gathers gap ranges across calls until the signal reports completion. A note
 * list, sorted by position, is kept in step index by index with the signal's own note list, so
 * insertions and removals must hit both lists at the same index.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace Display
{
    public partial class AxisDataCondition
    {
        /// <summary>
        /// Converts `dbValue` seconds into a timestamp based on `lTime`, skipping over segment
        /// durations. For example, with segments of 10 s and 5 s and `dbValue` 12.3456, the value
        /// becomes 12.345; the first segment leaves 2.345, which fits in the second, so the result
        /// is base plus 2.345 s. `nAbType` and `pos` are used only when no segment info exists.
        /// </summary>
        public System.DateTime GetValueTime(long lTime, double dbValue, int nAbType, out int uSecond, long pos = 0)
        {
            uSecond = 0;
            if (m_ChatSignal != null)
            {
                // The flag is set even when the fetch returns null, so a null segment list is
                // never requested again.
                if (m_bGetAbSampleInfo == false)            //lstSuperAddInfo为空的时候才调用
                {
                    m_lstSuperAddInfo = m_ChatSignal.GetSuperAddInfo();

                    m_bGetAbSampleInfo = true;
                }

                if (m_lstSuperAddInfo != null)
                {
                    // Truncates toward zero to whole milliseconds, so 1.23456 becomes 1.234.
                    dbValue = (long)(dbValue * 1000) / 1000.0;

                    for (int i = 0; i < m_lstSuperAddInfo.Count; ++i)
                    {
                        // Segment duration in seconds is the total sample count divided by the
                        // sample frequency.
                        double dbTime = m_lstSuperAddInfo[i].nTotalDataPos / m_lstSuperAddInfo[i].fltSampleFreq;
                        if (dbValue < dbTime)
                        {
                            double dbBintalTime = (dbValue - (long)dbValue) * 1000;
                            // `uSecond` is the fractional part of the millisecond value, scaled by
                            // 1000.
                            uSecond = (int)((dbBintalTime - (long)dbBintalTime) * 1000);

                            // `lTime` is expected in the `DateTime.ToBinary` encoding.
                            System.DateTime tmp = DateTime.FromBinary(lTime);
                            return tmp.AddSeconds(dbValue);
                        }
                        else
                        {
                            dbValue -= dbTime;
                        }
                        
                    }
                    // When `dbValue` runs past every segment, the amount left over is added to the
                    // base time.
                    System.DateTime tmp2 = DateTime.FromBinary(lTime);
                    return tmp2.AddSeconds(dbValue);
                }
                else
                    return m_ChatSignal.GetValueTime(m_lstSuperAddInfo,lTime,dbValue,nAbType,out uSecond,pos);
            }
            // Without a signal, the result is the default `DateTime` (`DateTime.MinValue`), and
            // `uSecond` stays 0.
            System.DateTime x = new DateTime();
            return x;
        }
        public bool IsExistAssicateSignal()
        {
            if (m_ChatSignal != null)
                return m_ChatSignal.IsExistAssicateSignal();

            return false;
        }
        
	    public void GetReadType(out bool bSetReadType, out bool bReadFromBuffer)
        {
            bSetReadType = false;
            bReadFromBuffer = false;
            if (m_ChatSignal != null)
                m_ChatSignal.GetReadType(out bSetReadType, out bReadFromBuffer);
        }

	    /// <summary>
	    /// With no signal attached, this reports that all data has arrived.
	    /// </summary>
	    public bool IsAllDataReceive()
        {
            if (m_ChatSignal == null)
                return true;
            return m_ChatSignal.IsAllDataReceive();
        }

	    public bool IsSignalRebackData()
        {
            if (m_ChatSignal == null)
                return true;
            return m_ChatSignal.IsRebackData();
        }

	    public int GetMaxContinueDataCount()
        {
            if (m_ChatSignal != null)
                return m_ChatSignal.GetMaxContinueDataCount();
            // 1024 is the fallback count used when no signal is attached.
            return 1024;
        }

	    public int GetSampleRate()
        {
            if (m_ChatSignal != null)
            {
                // The rate is cached so that later calls made without a signal return the last
                // known value.
                m_nSampleRate = m_ChatSignal.GetSampleRate();
                return m_nSampleRate;
            }
            return m_nSampleRate;
        }

	    /// <summary>
	    /// While the signal returns true, each batch is returned and also stored in
	    /// `m_lstSampleNoDataInfo`. On a false return, everything stored is appended to the output
	    /// and the store is emptied, so the final call delivers every gap gathered so far.
	    /// </summary>
	    public bool GetNoDataInfo(long iStart, long iCount, out List<DATAPOS> lstNoDataInfo)
        {
            if (m_ChatSignal == null)
            {
                lstNoDataInfo = new List<DATAPOS>();
                return true;
            }

            bool bRet = m_ChatSignal.GetNoDataInfo(iStart, iCount, out lstNoDataInfo);

            if (bRet)
            {
                m_lstSampleNoDataInfo.AddRange(lstNoDataInfo);
            }
            else
            {
                lstNoDataInfo.AddRange(m_lstSampleNoDataInfo);
                m_lstSampleNoDataInfo.Clear();
            }
            return bRet;
        }


	    /// <summary>
	    /// The cached `m_nSampleTime` is returned unchanged when no signal is attached.
	    /// </summary>
	    public long GetStartSampleTime(int start)
        {
            if (m_ChatSignal != null)
            {
                m_nSampleTime = m_ChatSignal.GetStartSampleTime(start);
            }
            return m_nSampleTime;
        }

	    /// <summary>
	    /// Matches on the same signal object or on the same serial number; `signal` must not be
	    /// null, because it is dereferenced.
	    /// </summary>
	    public bool IsSameSignal(Signal signal)
        {
            if (signal == m_ChatSignal)
            {
                return true;
            }

            if (signal.GetSerialNumber() == m_strSourceSignalSerialNumber)
            {
                return true;
            }

            return false;
        }

        public void ChangeLineColor(int clr)
        {
            m_nColor = clr;
            // With no live signal, the color is pushed to the query object by serial number; if
            // neither object exists, the color is only stored locally.
            if (m_ChatSignal == null)
            {
                if (m_SignalQuery == null)
                    return;
                m_SignalQuery.SetColor(m_strSourceSignalSerialNumber, m_nColor);
            }
            else
            {
                m_ChatSignal.SetColor(m_nColor);
            }
        }

        public int GetColor()
        {
            // The live signal takes priority over the query object; with neither, the last stored
            // color is returned.
            if (m_ChatSignal != null)
            {
                m_nColor = m_ChatSignal.GetColor();
            }
            else if (m_SignalQuery != null)
            {
                m_nColor = m_SignalQuery.GetColor(m_nSourceSignalType, m_strSourceSignalSerialNumber);
            }
            return m_nColor;
        }

        public bool IsSignalExist()
        {
		    if (m_ChatSignal == null)
			    return false;
		    return true;
	    }

        public bool IsAlgChatExist()
        {
		    if (m_SignalQuery == null)
			    return false;
		    return true;
	    }

        public void CopyData(AxisDataCondition datacondition)
        {
		    // The signal and query fields are assigned from the source, so both conditions then
		    // refer to the same signal and query objects.
		    m_ChatSignal = datacondition.m_ChatSignal;         //沉浸显示采样对象
            m_ChatSecSignal = datacondition.m_ChatSecSignal;
		    m_SignalQuery = datacondition.m_SignalQuery;     //沉浸显示查询对象
		    m_strRunSerialNumber = datacondition.m_strRunSerialNumber;
		    m_strRunName = datacondition.m_strRunName;
		    m_bDatabuffer = datacondition.m_bDatabuffer;
		    m_bBufferRead = datacondition.m_bBufferRead;
		    m_nMaxGetSerialRealDataCount = datacondition.m_nMaxGetSerialRealDataCount;
		    m_nMaxGetStatRealDataCount = datacondition.m_nMaxGetStatRealDataCount;

            // Initialisation runs after the fields are copied and uses the source's signal, type
            // and serial number.
            if (m_ChatSignal != null)
            {
		        InitParam(datacondition.m_ChatSignal, datacondition.m_ChatSecSignal);
            }
        
		    if (m_SignalQuery != null)
		    {
			    InitQueryParam(m_SignalQuery,
		      		    datacondition.m_nSourceSignalType,
		      		    datacondition.m_strSourceSignalSerialNumber);
            }
	    }
        
        public bool GetGPSRelativelyTime(long lGPSTime, out double dValue)
        {
            if (m_ChatSignal != null)
            {
                return m_ChatSignal.GetGPSRelativelyTime(lGPSTime, out dValue);
            }
            // Without a signal, the result is false with a value of 0.
            dValue = 0;
            return false;
        }

        public List<NoteMark> GetNoteList()
        {
            // Returns the list itself rather than a copy, so a caller that changes it also changes
            // this condition's notes.
            return m_lstNote;
        }

        //同时加入到实时记录中
        public void AddNote(NoteMark note)
        {
            // Keeps `m_lstNote` sorted by `m_NotePos`, inserting before the first note with a
            // greater position, so equal positions go after existing ones. For example, adding 20
            // to positions 10, 20, 30 gives index 2, and the signal gets the same index.
            bool bRealtimeExist = (m_ChatSignal != null);

            for (int i = 0; i < m_lstNote.Count; ++i)
            {
                if (m_lstNote[i].m_NotePos > note.m_NotePos)
                {
                    if (bRealtimeExist)
                    {
                        m_ChatSignal.InsertNoteMark(i, note);
                    }
                    m_lstNote.Insert(i,note);
                    return;
                }
            }
            m_lstNote.Add(note);

            if (bRealtimeExist)
            {
                // An appended note goes to the end of the signal's list, so the two lists keep
                // sharing indexes.
                m_ChatSignal.InsertNoteMark(m_lstNote.Count - 1, note);
            }
        }

        private void DelAllPosNote()
        {
            // Matches are collected first, because removing items inside the `foreach` would
            // invalidate the enumerator.
            List<NoteMark> lstDel = new List<NoteMark>();
            foreach (NoteMark note in m_lstNote)
            {
                if (note.m_NoteType == NOTE_TYPE.NOTE_POS)
                {
                    lstDel.Add(note);
                }
            }

            foreach (NoteMark note in lstDel)
            {
                m_lstNote.Remove(note);
            }

            // `m_ChatSignal` must be set here, because it is used without a null check.
            m_ChatSignal.DelAllPosNote();
        }

        public void DelPosNote()
        {
            // The loop finds the last active position note. If none is active, every position note
            // is deleted instead.
            int nIndex = -1;

            NoteMark note;
            for (int i = 0; i < m_lstNote.Count; ++i)
            {
                note = m_lstNote[i];
                if (note.m_bActive)
                {
                    if (note.m_NoteType == NOTE_TYPE.NOTE_POS)
                    {
                        nIndex = i;
                    }
                }
            }

            if (nIndex != -1)
            {
                m_lstNote.RemoveAt(nIndex);
                // The same index is removed from the signal, which depends on the two lists
                // staying aligned.
                m_ChatSignal.RemoveNoteMark(nIndex);
            }
            else
            {
                DelAllPosNote();
            }
        }

        private void DelAllLabelNote()
        {
            List<NoteMark> lstDel = new List<NoteMark>();
            foreach (NoteMark note in m_lstNote)
            {
                if (note.m_NoteType == NOTE_TYPE.NOTE_LABEL)
                {
                    lstDel.Add(note);
                }
            }

            foreach (NoteMark note in lstDel)
            {
                m_lstNote.Remove(note);
            }

            // As with position notes, the signal must be set before this is called.
            m_ChatSignal.DelAllLabelNote();
        }

        public void DelLabelNote()
        {
            // The loop finds the last active label note. If none is active, every label note is
            // deleted instead.
            int nIndex = -1;

            NoteMark note;
            for (int i = 0; i < m_lstNote.Count; ++i)
            {
                note = m_lstNote[i];
                if (note.m_bActive)
                {
                    if (note.m_NoteType == NOTE_TYPE.NOTE_LABEL)
                    {
                        nIndex = i;
                    }
                }
            }

            if (nIndex != -1)
            {
                m_lstNote.RemoveAt(nIndex);
                m_ChatSignal.RemoveNoteMark(nIndex);
            }
            else
            {
                DelAllLabelNote();
            }
        }
        
    }
}
