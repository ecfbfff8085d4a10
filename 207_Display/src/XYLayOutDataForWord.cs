/*
 * Saves and restores an XY chart's data for Word export. Save writes each axis's source buffers
 * plus its data type, serial type and sample frequency as children of the given XML node, and also
 * writes the shared block index, start position and screen count. LoadData and LoadXData read
 * these values back for the Y and X axis respectively and hand them to an AxisDataCondition. Save
 * writes nothing unless m_LineCoordData, m_CoordDataOffer and its Y calculator are all set.
 */
using DisplayCommon;
using System.Xml;

namespace Display
{
	public class XYLayOutDataForWord : LayOutDataForWord
	{
		/// <summary>
		/// Element names shared by Save and the two load methods, so a renamed constant changes
		/// both the writing and the reading side.
		/// </summary>
		public const string XBufferData = "XBufferData";
		public const string YBufferData = "YBufferData";
		public const string XDataType = "XDataType";
		public const string XSerialType = "XSerialType";
		public const string XSignalFreq = "XSignalFreq";

		public override void Save(XmlElement node)
		{
			if (m_LineCoordData != null)
			{
				if (m_CoordDataOffer != null)
				{
					if (m_CoordDataOffer.m_CalCoordDataY != null)
					{
						float[] xBuf = null;
						float[] yBuf = null;
						int nDataType, nSerialType;
						m_OriginData.m_YAxisDataCondition.GetDataType(out nDataType, out nSerialType);
						int nDataCount = (int)m_OriginData.m_Position.ScreenDataCount;
						float fltSampleFreq = m_OriginData.m_YAxisDataCondition.m_fltSampleFreq;
						// The block index and start position are stored on the instance, so the X
						// pass and later saves reuse the same values.
						m_DataBlockIndex = m_LineCoordData.m_Position.BlockIndex;
						m_DataStartPos = m_LineCoordData.m_Position.ScreenStartPos;

						if (nDataType == 0 || nDataType == 2)
						{
							int count = nDataCount;
							// In stat types 4 and 2 each screen point covers a 100 ms sample
							// window. With 1000 Hz and 50 points, nSampleCount is 100 and count is
							// 5000. Below 10 Hz, nSampleCount truncates to 0 and the clamp
							// restores count to 50.
							if (m_Condition.m_nStatType == 4 || m_Condition.m_nStatType == 2)
							{
								int nSampleCount = (int)(m_OriginData.m_YAxisDataCondition.m_fltSampleFreq * 0.1);//Ã¿´Î²ÉÑù100ms
								count = nDataCount * nSampleCount;
								if (count < nDataCount)
									count = nDataCount;
							}
							m_CoordDataOffer.m_CalCoordDataY.GetData((int)m_DataBlockIndex, m_DataStartPos, count, ref yBuf, ref xBuf, true, false);
						}
						else if (nDataType == 1)
						{
							// Data type 1 takes the whole block from position 0 up to its maximum
							// show size, with no start offset. A data type other than 0, 1 or 2
							// leaves both buffers null.
							long blockMaxCount = m_LineCoordData.m_Position.BlockMaxShowSize;
							m_CoordDataOffer.m_CalCoordDataY.GetBlockData((int)m_DataBlockIndex, 0, (int)blockMaxCount, out yBuf, out xBuf, true);
						}
						XmlElement eYBufferData = node.OwnerDocument.CreateElement(YBufferData);
						// Both the X and Y arrays go under one YBufferData element, keyed
						// LineSourceDataX and LineSourceDataY.
						SaveData(eYBufferData, "LineSourceDataX", xBuf);
						SaveData(eYBufferData, "LineSourceDataY", yBuf);
						node.AppendChild(eYBufferData);
						ObdeVio.ExtFun.AddChild(node, DataStartPos, m_DataStartPos);
						ObdeVio.ExtFun.AddChild(node, BlockIndex, m_DataBlockIndex);
						ObdeVio.ExtFun.AddChild(node, YDataType, nDataType);
						ObdeVio.ExtFun.AddChild(node, YSerialType, nSerialType);
						ObdeVio.ExtFun.AddChild(node, ScreenDataCount, nDataCount);
						ObdeVio.ExtFun.AddChild(node, YSignalFreq, fltSampleFreq);

						// The buffers are reset so the X pass does not pass the Y arrays into
						// GetData by ref.
						xBuf = null;
						yBuf = null;
						// Only the type, serial type and frequency are re-read for the X axis.
						// nDataCount, the block index and the start position carry over from the Y
						// pass.
						m_OriginData.m_XAxisDataCondition.GetDataType(out nDataType, out nSerialType);
						fltSampleFreq = m_OriginData.m_XAxisDataCondition.m_fltSampleFreq;

						if (nDataType == 0 || nDataType == 2)
						{
							int count = nDataCount;
							if (m_Condition.m_nStatType == 4 || m_Condition.m_nStatType == 2)
							{
								int nSampleCount = (int)(m_OriginData.m_XAxisDataCondition.m_fltSampleFreq * 0.1);//Ã¿´Î²ÉÑù100ms
								count = nDataCount * nSampleCount;
								if (count < nDataCount)
									count = nDataCount;
							}
							m_CoordDataOffer.m_CalCoordDataX.GetData((int)m_DataBlockIndex, m_DataStartPos, count, ref yBuf, ref xBuf, true, false);
						}
						else if (nDataType == 1)
						{
							long blockMaxCount = m_LineCoordData.m_Position.BlockMaxShowSize;
							m_CoordDataOffer.m_CalCoordDataX.GetBlockData((int)m_DataBlockIndex, 0, (int)blockMaxCount, out yBuf, out xBuf, true);
						}
						XmlElement eXBufferData = node.OwnerDocument.CreateElement(XBufferData);
						SaveData(eXBufferData, "LineSourceDataX", xBuf);
						SaveData(eXBufferData, "LineSourceDataY", yBuf);
						node.AppendChild(eXBufferData);
						ObdeVio.ExtFun.AddChild(node, XDataType, nDataType);
						ObdeVio.ExtFun.AddChild(node, XSerialType, nSerialType);
						ObdeVio.ExtFun.AddChild(node, XSignalFreq, fltSampleFreq);
					}
				}
			}
		}

		public override void LoadData(XmlNode node, AxisDataCondition axiscondition)
		{
			int dataType = 0;
			int nSerialType = 0;
			int nDataCount = 0;
			float fltFreq = 0f;
			XmlNode eYBufferdata;

			// The start position and block index are written back into the instance fields. The
			// locals start at zero, which is the value used if GetValue leaves them unchanged.
			ObdeVio.ExtFun.GetValue(node, DataStartPos, ref m_DataStartPos);
			ObdeVio.ExtFun.GetValue(node, BlockIndex, ref m_DataBlockIndex);
			ObdeVio.ExtFun.GetValue(node, ScreenDataCount, ref nDataCount);
			ObdeVio.ExtFun.GetValue(node, YDataType, ref dataType);
			ObdeVio.ExtFun.GetValue(node, YSerialType, ref nSerialType);
			ObdeVio.ExtFun.GetValue(node, YSignalFreq, ref fltFreq);
			eYBufferdata = node.SelectSingleNode(YBufferData);
			axiscondition.LoadAxisData(eYBufferdata, dataType, nSerialType, (int)m_DataBlockIndex, m_DataStartPos, nDataCount, fltFreq);
		}
		/// <summary>
		/// This mirrors LoadData but reads the X-prefixed type, serial type, frequency and buffer
		/// element. The position and count come from the same shared children.
		/// </summary>
		public override void LoadXData(XmlNode node, AxisDataCondition axiscondition)
		{
			int dataType = 0;
			int nSerialType = 0;
			int nDataCount = 0;
			float fltFreq = 0f;
			XmlNode eXBufferdata;

			ObdeVio.ExtFun.GetValue(node, DataStartPos, ref m_DataStartPos);
			ObdeVio.ExtFun.GetValue(node, BlockIndex, ref m_DataBlockIndex);
			ObdeVio.ExtFun.GetValue(node, ScreenDataCount, ref nDataCount);
			ObdeVio.ExtFun.GetValue(node, XDataType, ref dataType);
			ObdeVio.ExtFun.GetValue(node, XSerialType, ref nSerialType);
			ObdeVio.ExtFun.GetValue(node, XSignalFreq, ref fltFreq);
			eXBufferdata = node.SelectSingleNode(XBufferData);
			axiscondition.LoadAxisData(eXBufferdata, dataType, nSerialType, (int)m_DataBlockIndex, m_DataStartPos, nDataCount, fltFreq);
		}
	}
}
