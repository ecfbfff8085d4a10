/*
 * Writes UDP data packets into a series of .hitdms files, each starting with a header built from
 * the package and its valid channels. Reset must run first, because CreateNewFile reads the
 * package, parameters and send settings that Reset stores. WriteData opens a file when none is
 * open and moves to a new file with the next FileID once the per-file packet limit is reached. It
 * appends each packet after the header and rewrites the packet count at header offset 36.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ObdeVio;

namespace Algorithm
{
	/// <summary>
	/// 数据包存储类，负责将UDP数据包写入数据文件
	/// </summary>
	public class StoreData
	{
		public int FileID;
		public int SavePackageCount;
		public int DataCount;
		public int LastPackageDataCount;
		public int IsExistAbsoluteTime;
		public ExperimentFile m_File;

		private byte[] headByte;
		private Package m_Package;
		private ExperimentUDPAlgParam m_Param;
		private SendUDPParam m_SendUDPInfo;
		private IProject m_Project;
		private int m_FileMaxPackCount;
		private int m_SystemID;
		private short m_ValidSignalInfoCount;
		private long m_FileSeekPos;

		public float m_SampleFreq;
		public string m_FileTime;

		private string m_FileName = "";
		private string m_PostFix = ".hitdms";

		public StoreData(float sampleFreq)
		{
			m_File = new ExperimentFile();
			m_SampleFreq = sampleFreq;
		}

		/// <summary>
		/// 重置存储参数
		/// </summary>
		public void Reset(Package package, SendUDPParam _SendUDPInfo, ExperimentUDPAlgParam param, IProject project)
		{
			m_Param = param;
			m_Package = package;
			m_SendUDPInfo = _SendUDPInfo;
			m_Project = project;
			DataCount = 0;
			FileID = 0;
		}

		/// <summary>
		/// 切换是否存储数据
		/// </summary>
		/// <param name="isSave">是否存储</param>
		public void ReSaveFile(bool isSave)
		{
			// Turning saving on restarts file numbering at 0. Turning it off closes the file, so
			// the next WriteData opens a new one.
			if (isSave)
			{
				FileID = 0;
			}
			else if (m_File != null)
			{
				m_File.CloseFile();
			}
		}

		private void PutIntoHead(byte[] area, int offset)
		{
			Array.Copy(area, 0, headByte, offset, area.Length);
		}

		/// <summary>
		/// 生成文件头
		/// </summary>
		private void SetFileHeader(Package package, List<UDPSignalInfo> lstValidSignalInfo, bool IsExistAbsoluteTime)
		{
			short chnCount = (short)lstValidSignalInfo.Count;
			// For n channels the header is 172 + 326·(n − 1) + 200 bytes, which equals the data
			// offset 46 + 326·n written at offset 24. With 2 channels both give 698, so packet
			// data starts right after the header. The buffer starts zero-filled, so unused bytes
			// of each text field stay zero.
			headByte = new byte[172 + 326 * (chnCount - 1) + 200];

			PutIntoHead(BitConverter.GetBytes(m_SystemID), 0);
			PutIntoHead(BitConverter.GetBytes(package.PackageSerialNumber), 4);
			PutIntoHead(BitConverter.GetBytes(FileID), 8);
			PutIntoHead(BitConverter.GetBytes(lstValidSignalInfo.Count), 12);
			PutIntoHead(BitConverter.GetBytes(package.SampleFreq), 16);

			int dataOffset = 46 + 326 * chnCount;
			PutIntoHead(BitConverter.GetBytes(dataOffset), 24);

			short eachChnCount = package.EachChnTotalCount;
			PutIntoHead(BitConverter.GetBytes(eachChnCount), 28);
			PutIntoHead(BitConverter.GetBytes(DataCount), 32);
			PutIntoHead(BitConverter.GetBytes(SavePackageCount), 36);
			PutIntoHead(BitConverter.GetBytes(package.EachChnTotalCount), 40);

			short absoluteTimeFlag = IsExistAbsoluteTime ? (short)1 : (short)0;
			PutIntoHead(BitConverter.GetBytes(absoluteTimeFlag), 44);

			//每通道信息
			for (int index = 0; index < lstValidSignalInfo.Count; index++)
			{
				UDPSignalInfo signalInfo = lstValidSignalInfo[index];
				StoreDataSignalInfo storeInfo = signalInfo.m_StoreDataSignalInfo;
				// Each channel takes a 326-byte block starting at offset 46: the name at +0, the
				// unit at +50, then the channel ID, the two coefficients and the zero value, and
				// the expression text at +126.
				int chnBase = 326 * index;

				PutIntoHead(Encoding.Default.GetBytes(storeInfo.ChnName), 46 + chnBase);
				PutIntoHead(Encoding.Default.GetBytes(storeInfo.ChnUnit), 96 + chnBase);
				PutIntoHead(BitConverter.GetBytes(signalInfo.UDPChnId), 146 + chnBase);
				PutIntoHead(BitConverter.GetBytes(storeInfo.CoiefA1), 148 + chnBase);
				PutIntoHead(BitConverter.GetBytes(storeInfo.CoiefA0), 156 + chnBase);
				PutIntoHead(BitConverter.GetBytes(storeInfo.ZeroValue), 164 + chnBase);
				PutIntoHead(Encoding.Default.GetBytes(storeInfo.Expression), 172 + chnBase);
			}
		}

		/// <summary>
		/// 写入一个数据包
		/// </summary>
		/// <param name="databyte">数据包内容</param>
		/// <param name="firsttime">首包时间</param>
		public void WriteData(byte[] databyte, string firsttime)
		{
			if (m_File == null || !m_File.IsOpen())
			{
				CreateNewFile(firsttime);
			}

			//超过单文件包数，切换到新文件
			if (SavePackageCount >= m_FileMaxPackCount)
			{
				FileID++;
				PutIntoHead(BitConverter.GetBytes(FileID), 8);
				// Passing null keeps the previous m_FileTime, so files after the first differ only
				// in their two-digit index.
				CreateNewFile(null);
			}

			m_File.WriteData(m_FileSeekPos, databyte, 0, databyte.Length);
			m_FileSeekPos += databyte.Length;
			SavePackageCount++;
			// DataCount is not reset when a new file starts, so it counts samples per channel
			// since Reset. Each new header records the running total at offset 32.
			DataCount += m_Package.EachChnTotalCount;

			//更新文件头中的包个数
			byte[] countBytes = BitConverter.GetBytes(SavePackageCount);
			m_File.WriteData(36, countBytes, 0, countBytes.Length);
		}

		/// <summary>
		/// 创建新的数据文件并写入文件头
		/// </summary>
		private void CreateNewFile(string firsttime = null)
		{
			if (m_File != null && m_File.IsOpen())
			{
				m_File.CloseFile();
			}
			SavePackageCount = 0;
			if (!string.IsNullOrEmpty(firsttime))
			{
				m_FileTime = firsttime;
			}

			if (CommonDefine.Is5953E)
			{
				m_SystemID = 0;
			}
			else
			{
				m_SystemID = 1;
			}

			// File names take the form 1#serial_time_03. The first part is the system ID, 0 when
			// Is5953E is set and 1 otherwise. Then come the package serial number, the
			// first-packet time and FileID padded to two digits (12 stays 12).
			string fileIndex = FileID < 10 ? "0" + FileID : FileID.ToString();
			m_FileName = string.Format("{0}#{1}_{2}_{3}", m_SystemID, m_Package.PackageSerialNumber, m_FileTime, fileIndex);
			m_File = new ExperimentFile();
			m_ValidSignalInfoCount = (short)m_Package.m_lstValidSignalInfo.Count;
			// Packets per file are SaveLengthOneFile × 60 × sample frequency ÷ samples per packet,
			// truncated. For example, 10 × 60 × 1000 ÷ 50 gives 12000.
			m_FileMaxPackCount = (int)(m_Param.SaveLengthOneFile * 60 * m_SampleFreq / m_SendUDPInfo.DataCount);

			if (!Directory.Exists(m_Param.SavePath))
			{
				Directory.CreateDirectory(m_Param.SavePath);
			}
			m_File.OpenFile(m_Param.SavePath, m_FileName, m_PostFix, true);
			SetFileHeader(m_Package, m_Package.m_lstValidSignalInfo, m_Param.IsExistAbsoluteTime);

			m_FileSeekPos = 0;
			m_File.WriteData(0, headByte, 0, headByte.Length);
			m_FileSeekPos += headByte.Length;
		}
	}
}
