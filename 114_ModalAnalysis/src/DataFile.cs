/*
 * Saves and loads a tunnel data file made of UTF-8 tagged sections: a [Data] block of float bytes
 * for each tunnel that has samples, an [Info] section with the XML-serialized DataFileInfo, and a
 * final [Info] trailer giving that XML's byte offset and length. Write takes each block from the
 * tunnel's live signal or copies it from the previously saved file. It stores the new StartIndex
 * and Length on each tunnel before the XML is built, so the XML points at the blocks just written.
 * Load finds the trailer by scanning back from the end and reads only the XML; the LoadData
 * overloads read a tunnel's block, whole or in part, from those stored offsets.
 */
namespace ModalAnalysis
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using Algorithm;

    /// <summary>
    /// Holds no state; each public method that reads or writes content opens and disposes its own
    /// FileStream.
    /// </summary>
    public class DataFile
    {
        /// <summary>
        /// Readers never search for the block markers; tunnels are located only through their
        /// stored StartIndex and Length.
        /// </summary>
        private const string BlockStart = "[Data]";

        private const string BlockEnd = "[/Data]";

        private const string InfoStart = "[Info]";

        private const string InfoEnd = "[/Info]";

        /// <summary>
        /// Separates the XML offset from the XML length inside the trailer section.
        /// </summary>
        private const char Seperator = ',';

        /// <param name="path">完整路径，根据当前目录创建</param>
        public static DataFileInfo Create(string path, string defaultName)
        {
            // A new DataFileInfo has an empty Tunnels collection, so the file written holds only
            // the info XML and its trailer.
            DataFileInfo f = new DataFileInfo();
            f.Name = defaultName;
            f.Path = path;
            Write(path, f);
            return f;
        }

        public static void Write(string path, DataFileInfo dataFile)
        {
            // tempPath is the file that old tunnel bytes are copied from; when saving to a
            // different path, the original file is read directly.
            string tempPath = dataFile.Path;

            //如果参考路径与要写入的路径相同，则需要先将数据加载到内存，然后写入，并且记录原始数据在内存中的位置
            if (path == dataFile.Path)
            {
                // FileMode.Create below truncates the target, so when overwriting the file that
                // holds the existing blocks they are first copied to a uniquely named temporary
                // file and read from there.
                tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

                //如果当前文件存在，则将当前文件复制一份到临时文档。主要是用于是否存在原始数据
                if (File.Exists(dataFile.Path))
                {
                    File.Copy(dataFile.Path, tempPath);
                }
            }

            using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                byte[] blockStartBytes = GetEncodingBytes(BlockStart);
                byte[] blockEndBytes = GetEncodingBytes(BlockEnd);
                byte[] infoStartBytes = GetEncodingBytes(InfoStart);
                byte[] infoEndBytes = GetEncodingBytes(InfoEnd);

                byte[] data = null;
                //如果有数据则写入信号数据
                if (dataFile.Tunnels != null && dataFile.Tunnels.Count > 0)
                {
                    // The source file is opened only when there are tunnels, since a file without
                    // tunnels has no blocks to copy.
                    using (FileStream tempFileStream = new FileStream(tempPath, FileMode.Open, FileAccess.Read))
                    {
                        //信号数据
                        foreach (Tunnel tunnel in dataFile.Tunnels)
                        {
                            data = null;
                            // Tunnels with a live signal are serialized from it again; the others
                            // copy their previously saved bytes, read at the old StartIndex before
                            // it is overwritten below.
                            if (tunnel.SingalInfo != null)
                            {
                                float[] xData, yData;
                                GetDataBuffer(tunnel.SingalInfo, out xData, out yData);
                                if (xData != null && yData != null)
                                {
                                    // Layout is all x floats followed by all y floats, in the
                                    // floats' in-memory byte order; for order data y holds two
                                    // floats (real, imaginary) per x value, so x fills one third
                                    // of the block.
                                    int xDataLength = xData.Length * sizeof(float);
                                    int yDataLength = yData.Length * sizeof(float);
                                    data = new byte[xDataLength + yDataLength];
                                    Buffer.BlockCopy(xData, 0, data, 0, xDataLength);
                                    Buffer.BlockCopy(yData, 0, data, xDataLength, yDataLength);
                                    xData = null;
                                    yData = null;
                                }
                            }
                            else
                            {
                                // A copied tunnel with Length 0 yields an empty, non-null array,
                                // so it still gets markers and a new StartIndex.
                                data = LoadByteData(tempFileStream, tunnel);
                            }

                            // data is reset for each tunnel. A tunnel whose buffers come back
                            // null writes no block and is recorded as empty (StartIndex and
                            // Length 0).
                            if (data != null)
                            {
                                fileStream.Write(blockStartBytes, 0, blockStartBytes.Length);
                                // StartIndex is the byte just after the [Data] marker, so later
                                // reads seek straight to the floats.
                                tunnel.StartIndex = fileStream.Position;
                                fileStream.Write(data, 0, data.Length);
                                tunnel.Length = data.Length;
                                fileStream.Write(blockEndBytes, 0, blockEndBytes.Length);
                            }
                            else
                            {
                                tunnel.StartIndex = 0;
                                tunnel.Length = 0;
                            }
                        }
                    }
                }

                //记录信息文件在data文件的位置
                string xmlString = WriteInfoXml(dataFile);
                // Serialized only after every tunnel's StartIndex and Length were updated, so the
                // XML records positions in this new file.
                byte[] infoXmlBytes = GetEncodingBytes(xmlString);
                fileStream.Write(infoStartBytes, 0, infoStartBytes.Length);
                // infoStartIndex is the first byte of the XML itself, after the marker; Load uses
                // it as an absolute offset.
                long infoStartIndex = fileStream.Position;
                int infoLength = infoXmlBytes.Length;
                fileStream.Write(infoXmlBytes, 0, infoXmlBytes.Length);
                fileStream.Write(infoEndBytes, 0, infoEndBytes.Length);

                //记录信息文件的位置与长度，用于加载的时候读取信息
                fileStream.Write(infoStartBytes, 0, infoStartBytes.Length);
                // The trailer reuses the [Info] markers and holds offset and length as text, e.g.
                // 1234,567, so Load can find the XML from the file end without parsing it.
                byte[] indexBytes = GetEncodingBytes(infoStartIndex.ToString());
                byte[] lengthBytes = GetEncodingBytes(infoLength.ToString());
                byte[] seperatorBytes = GetEncodingBytes(Seperator.ToString());
                fileStream.Write(indexBytes, 0, indexBytes.Length);
                fileStream.Write(seperatorBytes, 0, seperatorBytes.Length);
                fileStream.Write(lengthBytes, 0, lengthBytes.Length);
                fileStream.Write(infoEndBytes, 0, infoEndBytes.Length);

                //清空当前缓存
                fileStream.Flush();

                //内存回收
                blockStartBytes = null;
                blockEndBytes = null;
                infoStartBytes = null;
                infoEndBytes = null;
                infoXmlBytes = null;
                indexBytes = null;
                lengthBytes = null;
                seperatorBytes = null;
            }

            //如果使用了临时文件，则需要删除临时文件
            if (tempPath != dataFile.Path)
            {
                // Runs only when a temporary path was chosen; File.Delete does not fail if no copy
                // was made because no file existed.
                File.Delete(tempPath);
            }
        }

        /// <summary>
        /// Serializes through XmlSerializer, then reloads the text into an XmlDocument and returns
        /// only the root element's OuterXml, which leaves out any XML declaration.
        /// </summary>
        private static string WriteInfoXml(DataFileInfo dataFile)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataFileInfo));
            StringWriter textWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            XmlTextWriter xtw = new XmlTextWriter(textWriter);
            xmlSerializer.Serialize(xtw, dataFile);

            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(textWriter.ToString());
            return xdoc.DocumentElement.OuterXml;
        }

        /// <summary>
        /// Throws FileFormatException when no trailer is found, the trailer has no comma, or its
        /// offset and length fall outside the file; tunnel samples stay on disk until LoadData is
        /// called.
        /// </summary>
        public static DataFileInfo Load(string path)
        {
            DataFileInfo dataFile;
            using (FileStream fileStream = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                long infoStartIndex = 0;
                long infoEndIndex = 0;
                bool isFind = false;

                byte[] infoEndBytes = DataFile.GetEncodingBytes(DataFile.InfoEnd);
                byte[] infoStartBytes = DataFile.GetEncodingBytes(DataFile.InfoStart);

                //寻找info记录的索引
                fileStream.Seek(-infoEndBytes.Length - 1, System.IO.SeekOrigin.End);
                // Starts on the last trailer digit, just before the closing [/Info], and walks
                // back looking for a ']' ending an [Info] marker; digits and commas contain no
                // ']', so the first match is the trailer's opening marker. Byte 0 is never
                // examined.
                while (fileStream.Position > 0)
                {
                    // ReadByte advances one byte; the Seek(-2) at the end of the loop undoes that
                    // and steps back one more, so each pass looks at the byte before the previous
                    // one.
                    if (infoStartBytes[infoStartBytes.Length - 1] == fileStream.ReadByte())
                    {
                        //从len往前读infoStartBytes.Length长的数据
                        byte[] sBytes = new byte[infoStartBytes.Length];

                        //记录信息的位置
                        infoEndIndex = fileStream.Position;
                        // After a ']' at position p, infoEndIndex is p+1 and infoStartIndex is p-5
                        // for the 6-byte [Info]; the Read below returns the stream to p+1, so the
                        // loop's step back still works when the bytes do not match.
                        infoStartIndex = fileStream.Seek(-infoStartBytes.Length, System.IO.SeekOrigin.Current);
                        fileStream.Read(sBytes, 0, sBytes.Length);
                        if (IsByteArrayEqual(sBytes, infoStartBytes))
                        {
                            isFind = true;
                            break;
                        }
                    }

                    //每次移动两位
                    fileStream.Seek(-2, System.IO.SeekOrigin.Current);
                }

                if (isFind)
                {
                    //从文档末尾往前读取文件信息
                    fileStream.Seek(-(fileStream.Length - infoStartIndex - infoStartBytes.Length), System.IO.SeekOrigin.End);
                    // Example: for file length L and trailer 1234,567, [/Info] takes L-7..L-1, the
                    // text L-15..L-8 and infoEndIndex is L-15, so indexFileLength = L - 7 - (L -
                    // 15) = 8; the Seek above also lands on L-15.
                    int indexFileLength = Convert.ToInt32(fileStream.Length - infoEndBytes.Length - infoEndIndex);
                    byte[] indexRange = new byte[indexFileLength];
                    fileStream.Read(indexRange, 0, indexFileLength);
                    string indexStr = DataFile.GetDecodingBytes(indexRange);

                    string[] indexArray = indexStr.Split(new char[] { DataFile.Seperator });
                    // Parts beyond the second are ignored.
                    if (indexArray.Length < 2)
                    {
                        throw new System.IO.FileFormatException();
                    }
                    long index = Convert.ToInt64(indexArray[0]);
                    int length = Convert.ToInt32(indexArray[1]);
                    // Validates the offset and length against the file size before allocating and
                    // reading the XML buffer.
                    CheckRange(fileStream, index, length);
                    // Seeking back from the end by Length - index lands on the absolute offset
                    // index.
                    fileStream.Seek(-(fileStream.Length - index), System.IO.SeekOrigin.End);
                    byte[] xmlBytes = new byte[length];
                    fileStream.Read(xmlBytes, 0, length);
                    string xmlString = GetDecodingBytes(xmlBytes);
                    dataFile = LoadInfoXml(path, xmlString);

                    //内存回收
                    indexRange = null;
                    indexArray = null;
                    xmlBytes = null;
                }
                else
                {
                    throw new System.IO.FileFormatException();
                }

                //内存回收
                infoEndBytes = null;
            }
            return dataFile;
        }

        /// <summary>
        /// 根据tunnel的点信息，读取相应的数据
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="t">对应的tunnel对象</param>
        public static void LoadData(string path, Tunnel t)
        {
            // Reads the tunnel's whole block, x values followed by y values, into Data as floats;
            // a range outside the file throws FileFormatException before anything is read.
            using (FileStream fileStream = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                CheckRange(fileStream, t.StartIndex, t.Length);
                t.Data = LoadData(fileStream, t.StartIndex, t.Length);
                t.IsDataLoaded = true;
            }
        }

        /// <summary>
        /// 根据tunnel的点信息，读取相应的数据
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="t">对应的tunnel对象</param>
        /// <param name="needXData">是否需要x的数据</param>
        public static long LoadData(string path, Tunnel t, int blockIndex, long startIndex, long count, out float[] xData, out float[] yData, bool needXData = false)
        {
            // startIndex and count are in points and become byte offsets at 4 bytes per float; the
            // result is the number of y points read, complex pairs for order tunnels and floats
            // otherwise, or 0 when nothing was read.
            long returnCount = 0;
            xData = null;
            yData = null;
            using (FileStream fileStream = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                //偏移到时域数据的起始位置
                long offsetStartIndex = t.StartIndex;
                // Order layout: x is the first third of the block, y the remaining two thirds with
                // two floats per point and blockLength points per block; x is read at startIndex
                // whatever blockIndex is.
                if (t.SignalType == (int)SignalType.Order)
                {
                    //根据信号类型计算数据头开始的起始位置，每个字节偏移此数字，然后计算朝前读取的文件位置
                    int blockLength = (int)(t.BlockSize / 2.56 + 1);

                    // Example: BlockSize 1024 gives blockLength 401 (1024 / 2.56 = 400, plus 1); a
                    // count of 5 points becomes 20 bytes.
                    count *= 4;
                    //如果没有x数据则开始位置设置为0，因为x轴的数据其实可以比y轴的少
                    offsetStartIndex += startIndex * 4;

                    //read最开始的x轴
                    if (needXData)
                    {
                        xData = LoadData(fileStream, offsetStartIndex, count);
                    }

                    // Skips the x third, then blockIndex blocks of complex points plus startIndex
                    // points at 8 bytes each; startIndex*4 was already added, so this adds the
                    // other half. Example: blockIndex 2, startIndex 10 gives StartIndex + Length/3
                    // + 40 + (2*401*2 + 10)*4 = StartIndex + Length/3 + 6496.
                    offsetStartIndex += t.Length / 3 + (blockIndex * blockLength * 2 + startIndex) * 4;

                    //read最开始的y轴
                    yData = LoadData(fileStream, offsetStartIndex, 2 * count);

                    // 2*count bytes hold count complex points, so the float count is halved: with
                    // count 5 this reads 10 floats and returns 5.
                    returnCount = yData == null ? 0 : yData.Length / 2;
                }
                else
                {
                    //如果没有x数据则开始位置设置为0，因为x轴的数据其实可以比y轴的少
                    offsetStartIndex += startIndex * 4;
                    // blockIndex plays no part in this layout; startIndex is a float offset from
                    // the block start.
                    count *= 4;

                    //read最开始的x轴
                    if (needXData)
                    {
                        xData = LoadData(fileStream, offsetStartIndex, count);
                    }

                    // Non-order layout: time data is saved with an empty x array, so its y starts
                    // at the requested start; other data reads y count bytes after x, which assumes
                    // x and y are the same length.
                    yData = LoadData(fileStream, t.DataType == (int)DisplaySignalType.TIMEDATA ? offsetStartIndex : offsetStartIndex + count, count);
                    // Returns the number of floats read.
                    returnCount = yData == null ? 0 : yData.Length;
                }
            }
            return returnCount;
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        /// <param name="startIndex">起始字节位置</param>
        /// <param name="count">读取的字节数</param>
        private static float[] LoadData(FileStream fileStream, long startIndex, long count)
        {
            fileStream.Seek(startIndex, System.IO.SeekOrigin.Begin);
            byte[] b = new byte[count];
            fileStream.Read(b, 0, b.Length);
            return ObdeVio.Utility.ByteToFloat(b);
        }

        /// <summary>
        /// 转换数据，将实数数据转换为复数数据
        /// </summary>
        public static int ConvertToComplex(dcomplex[] desData, float[] sourceData, int desStartIndex)
        {
            // Leaves desData untouched and returns desStartIndex unchanged when either array is
            // null, the start is past the end, the source has fewer than two values, or the pairs
            // would not fit.
            if (desData == null || sourceData == null || desData.Length <= desStartIndex || sourceData.Length < 2 || desStartIndex + sourceData.Length / 2 > desData.Length)
            {
                return desStartIndex;
            }
            // Source is read as interleaved real, imaginary pairs: source {1,2,3,4} with
            // desStartIndex 5 fills desData[5] = (1,2) and desData[6] = (3,4) and returns 7, the
            // next free slot for a following call.
            for (int i = 0; i < sourceData.Length;)
            {
                desData[desStartIndex].im = sourceData[i + 1];
                desData[desStartIndex].re = sourceData[i];
                i += 2;
                desStartIndex++;
            }
            return desStartIndex;
        }

        private static byte[] LoadByteData(FileStream fileStream, Tunnel t)
        {
            // Returns the tunnel's previously saved bytes unchanged, read at its old StartIndex,
            // so Write can copy a block whose samples are not held in memory.
            CheckRange(fileStream, t.StartIndex, t.Length);
            fileStream.Seek(t.StartIndex, System.IO.SeekOrigin.Begin);
            byte[] b = new byte[t.Length];
            fileStream.Read(b, 0, b.Length);
            return b;
        }

        private static DataFileInfo LoadInfoXml(string path, string xml)
        {
            DataFileInfo dataFile = null;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataFileInfo));
            StringReader sr = new StringReader(xml);
            XmlReader reader = XmlReader.Create(sr);
            // When the XML root does not match DataFileInfo, an empty DataFileInfo is returned
            // with no Path set.
            if (xmlSerializer.CanDeserialize(reader))
            {
                dataFile = (DataFileInfo)xmlSerializer.Deserialize(reader);

                //设置需要从备注文档读取
                if (dataFile != null && dataFile.Tunnels != null)
                {
                    foreach (Tunnel t in dataFile.Tunnels)
                    {
                        t.IsFromDataFile = true;
                    }
                }
                // Path is taken from where the file was actually opened, replacing whatever
                // deserialization set.
                dataFile.Path = path;
                // Deserialization goes through setters that call ChangedFileContent, so the dirty
                // flag is cleared once loading is done.
                dataFile.IsUpdated = false;
                return dataFile;
            }
            return new DataFileInfo();
        }

        public static void Delete(string path)
        {
            File.Delete(path);
        }

        public static string Rename(string path, string name)
        {
            string directory = Path.GetDirectoryName(path);
            // Keeps the directory and extension and changes only the base name; File.Move throws
            // if the target already exists.
            string newPath = Path.Combine(directory, name + Path.GetExtension(path));
            File.Move(path, newPath);
            return newPath;
        }

        private static byte[] GetEncodingBytes(string s)
        {
            // Markers, XML and trailer all use UTF-8, so byte counts from these helpers match
            // offsets in the file.
            return Encoding.UTF8.GetBytes(s);
        }

        private static string GetDecodingBytes(byte[] bytes)
        {
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// 获取信号y轴的数据，如果数据为实时数据，则只读取已经计算到的值
        /// </summary>
        private static void GetDataBuffer(Signal signal, out float[] xData, out float[] yData)
        {
            // Data types other than order data and time data leave both arrays null, which Write
            // records as an empty tunnel.
            xData = null;
            yData = null;
            if (signal == null)
            {
                return;
            }
            bool isRealTime = signal.IsRealTime();
            // Order data gets one slot of size points per block: size x floats and 2*size y floats
            // per block, giving the one-to-two split that the readers expect.
            if (signal.GetDataType() == (int)DisplaySignalType.ORDERDATA)
            {
                //如果为实时数据，则没有xData数据
                int size = signal.GetAnalysisBlockSize();
                //获取阶次谱xData的长度
                if (signal.GetSignalType() == (int)SignalType.Order)
                {
                    // Order signals keep BlockSize / 2.56 + 1 points per block, e.g. 1024 gives
                    // 401.
                    size = (int)(size / 2.56f) + 1;
                }
                // count is the number of blocks: the index of the block holding the last sample
                // time (total samples / sample rate), plus one.
                long count = signal.GetBlockDataIndex(0, (double)signal.GetTotalDataCount() / signal.GetSampleFreq()) + 1;
                xData = new float[size * count];

                yData = new float[size * count * 2];

                float[] currXData = null;
                float[] currYData = null;
                for (int i = 0; i < count; i++)
                {
                    if (isRealTime)
                    {
                        signal.ReadBlockDataFromBuffer(i, 0, size, ref currYData, ref currXData);
                    }
                    else
                    {
                        signal.ReadBlockDataFromFile(i, 0, size, ref currYData, ref currXData);
                    }
                    // A block whose read returns nothing, or whose y is not exactly twice as long
                    // as x, is skipped and stays zero in the output.
                    if (currXData != null && currYData != null && currXData.Length > 0 && currXData.Length * 2 == currYData.Length)
                    {
                        Array.Copy(currXData, 0, xData, i * size, size);
                        Array.Copy(currYData, 0, yData, i * size * 2, size * 2);
                    }

                    currXData = null;
                    currYData = null;
                }
            }
            else if (signal.GetDataType() == (int)DisplaySignalType.TIMEDATA)
            {

                //如果为实时数据，则没有xData数据
                if (isRealTime)
                {
                    // Real-time signals read only what is in the serial buffer; others read the
                    // full recorded count.
                    signal.ReadSerialDataFromBuffer(0, 0, signal.GetSerialBufferCount(), ref yData, ref xData, false);
                }
                else
                {
                    signal.ReadSerialDataFromFile(0, 0, signal.GetTotalDataCount(), ref yData, ref xData);
                }
                // Time data is saved with no x values, so its block holds only y floats; LoadData
                // reads such tunnels with y at the start offset.
                xData = new float[0];
            }
        }

        private static void CheckRange(FileStream fileStream, long start, long count)
        {
            // Compares count with Length - start rather than start + count, so a large count
            // cannot overflow the sum; a range ending exactly at the file end is accepted.
            if (start < 0 || count < 0 || start > fileStream.Length || count > fileStream.Length - start)
            {
                throw new System.IO.FileFormatException();
            }
        }

        private static bool IsByteArrayEqual(byte[] bytes1, byte[] bytes2)
        {
            // Two null arrays count as equal; the loop stops at the first differing byte.
            if (bytes1 == null && bytes2 == null)
            {
                return true;
            }
            if (bytes1 == null || bytes2 == null || bytes1.Length != bytes2.Length)
            {
                return false;
            }
            bool isEqual = true;
            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] != bytes2[i])
                {
                    isEqual = false;
                    break;
                }
            }
            return isEqual;
        }
    }
}
