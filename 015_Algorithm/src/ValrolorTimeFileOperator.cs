/*
 * Reads timestamps from a time file whose data starts after a 64-byte header. OpenTime opens the
 * file read-only, closing any file opened before. In mode 1 it reads one start time at byte 64,
 * and GetAbTime adds the given number of seconds to it. In other modes GetAbTime reads the 8-byte
 * DateTime binary value for record pos and converts it to local time. On any failure the methods
 * return false, and GetAbTime also sets time to DateTime.Now.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Algorithm 
{ 
     public class ValrolorTimeFileOperator 
     { 
          /// <summary>
          /// Read-only stream set by OpenTime; null while no file is open, after CloseFile, or
          /// after a failed open.
          /// </summary>
          protected FileStream m_FileTime; 
          /// <summary>
          /// Mode passed to OpenTime; 1 selects start time plus seconds, any other value selects
          /// per-record lookup in the file.
          /// </summary>
          protected int m_nMode; 
          /// <summary>
          /// Start time in DateTime.ToBinary form, read from bytes 64 to 71 when the mode is 1.
          /// </summary>
          protected Int64 m_StartTime; 
          /// <summary>
          /// Lock that keeps each Seek and its following Read together when threads share
          /// m_FileTime.
          /// </summary>
          protected object m_obj;
         /// <summary> 
         /// 得到时间 
         /// </summary> 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         public bool GetAbTime(Int64 pos, double value, out DateTime time) 
         { 
             try 
             { 
                 // Mode 1 needs no file access: with a start of 08:00:00 and value 90.5 the result
                 // is 08:01:30.5, and unlike the per-record branch it is not passed through
                 // ToLocalTime.
                 if (this.m_nMode == 1) 
                 { 
                     DateTime dTime = DateTime.FromBinary(m_StartTime);
                     time = dTime.AddSeconds(value);
                     return true;
                 }
                 if (this.m_FileTime == null) 
                 {
                     time = DateTime.Now;
                     return false;
                 } 
                 else
                 {
                     Byte[] aData;
                     lock (m_obj)
                     {
                         // Record pos sits 8 bytes apiece after the header, so pos 3 is read from
                         // byte 88.
                         this.m_FileTime.Seek(64 + pos * 8, SeekOrigin.Begin);
                         aData = new Byte[8];
                         // A short read, such as pos past the end of the file, gives false instead
                         // of a partial value.
                         if (m_FileTime.Read(aData, 0, aData.Length) < aData.Length)
                         {
                             time = DateTime.Now;
                             return false;
                         }
                         time = DateTime.FromBinary(BitConverter.ToInt64(aData, 0));
                         // Values stored as UTC or unspecified kind are shifted to local time,
                         // while values already of local kind stay unchanged.
                         time = time.ToLocalTime();
                     }
                 }
                 return true;
             }
             catch (Exception ex)
             {
                 Trace.WriteLine("GetAbTime Error pos " + pos + ex.Message + ex.StackTrace);
                 time = DateTime.Now;
                 return false; 
             } 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         public void CloseFile() 
         { 
             // Setting the field to null sends later GetAbTime calls in modes other than 1 to the
             // false branch.
             if (this.m_FileTime != null) 
             { 
                 m_FileTime.Close();
                 this.m_FileTime = null; 
             } 
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         public bool OpenTime(string filePath, int nMode) 
         { 
             bool bResult = true;
             this.CloseFile();
             this.m_nMode = nMode;
             try 
             { 
                 this.m_FileTime = new FileStream(filePath, FileMode.Open, FileAccess.Read); 
                 Byte[] aData;
                 // The start time shares byte 64 with the place where record 0 is read in the
                 // other modes.
                 if (nMode == 1) 
                 { 
                     this.m_FileTime.Seek(64, SeekOrigin.Begin); 
                     aData = new Byte[8]; 
                     m_FileTime.Read(aData, 0, aData.Length); 
                     m_StartTime = BitConverter.ToInt64(aData, 0); 
                 } 
             } 
             catch (Exception ex) 
             { 
                 // Closes a stream opened before the failing step so nothing stays open when false
                 // is returned.
                 if (this.m_FileTime != null) 
                     this.m_FileTime.Close(); 
                 this.m_FileTime = null;
                 bResult = false; 
                 System.Diagnostics.Trace.WriteLine("CreateDataFile Error " + filePath + ex.Message + ex.StackTrace);
             }
             return bResult;
         } 
         [MethodImpl(MethodImplOptions.NoInlining)] 
         public ValrolorTimeFileOperator() 
         {
             this.m_obj = new object();
         }
     }
} 
