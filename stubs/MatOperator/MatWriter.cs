// Stand-in for MatOperator.IO.Mat5.MatWriter of the MatOperator library, which no registry serves.
// Writes a MATLAB level 5 .mat file: the text variables given by AddChar, then one rows x columns
// double matrix named "Data", filled column by column by Add. Complete pads the rest with zeros.
using System;
using System.IO;
using System.Text;
using MatOperator.IO.Types;

namespace MatOperator.IO.Mat5
{
    public class MatWriter
    {
        private const int miINT8 = 1, miINT32 = 5, miUINT16 = 4, miUINT32 = 6, miDOUBLE = 9, miMATRIX = 14;
        private const int mxCHAR_CLASS = 4;
        private const string DataName = "Data";

        private BinaryWriter m_Writer;
        private readonly int m_Rows;
        private readonly int m_Cols;
        private readonly MatArrayType m_Type;
        private long m_Written;
        private bool m_DataStarted;

        public MatWriter(string fileName, int rows, int cols, MatArrayType type)
        {
            m_Rows = rows;
            m_Cols = cols;
            m_Type = type;
            m_Writer = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write));
            byte[] text = new byte[116];
            byte[] head = Encoding.ASCII.GetBytes("MATLAB 5.0 MAT-file, Created on: " + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy"));
            for (int i = 0; i < text.Length; i++)
                text[i] = i < head.Length ? head[i] : (byte)' ';
            m_Writer.Write(text);
            m_Writer.Write(new byte[8]);
            m_Writer.Write((short)0x0100);
            m_Writer.Write(Encoding.ASCII.GetBytes("IM"));
        }

        /// <summary>
        /// 写入一个字符变量（须在数据之前）
        /// </summary>
        public void AddChar(MatChar value)
        {
            if (m_DataStarted)
                throw new InvalidOperationException("Text variables must come before the data.");
            byte[] chars = Encoding.Unicode.GetBytes(value.Value);
            WriteMatrixHeader(mxCHAR_CLASS, 1, value.Value.Length, value.Name, miUINT16, chars.Length);
            m_Writer.Write(chars);
            Pad(chars.Length);
        }

        /// <summary>
        /// 依次写入count个数据（按列填充矩阵）
        /// </summary>
        public void Add(int count, double[] data)
        {
            if (!m_DataStarted)
            {
                WriteMatrixHeader((int)m_Type, m_Rows, m_Cols, DataName, miDOUBLE, (long)m_Rows * m_Cols * 8);
                m_DataStarted = true;
            }
            long room = (long)m_Rows * m_Cols - m_Written;
            int n = (int)Math.Min(Math.Min(count, data.Length), room);
            for (int i = 0; i < n; i++)
                m_Writer.Write(data[i]);
            m_Written += n;
        }

        /// <summary>
        /// 补足未写的数据并关闭文件；可重复调用
        /// </summary>
        public void Complete()
        {
            if (m_Writer == null)
                return;
            if (!m_DataStarted)
                Add(0, new double[0]);
            long rest = (long)m_Rows * m_Cols - m_Written;
            for (long i = 0; i < rest; i++)
                m_Writer.Write(0.0);
            m_Written += rest;
            m_Writer.Close();
            m_Writer = null;
        }

        private void WriteMatrixHeader(int mxClass, int rows, int cols, string name, int dataType, long dataBytes)
        {
            byte[] nameBytes = Encoding.ASCII.GetBytes(name);
            long size = 16 + 16 + 8 + Padded(nameBytes.Length) + 8 + Padded(dataBytes);
            m_Writer.Write(miMATRIX);
            m_Writer.Write((int)size);
            m_Writer.Write(miUINT32);
            m_Writer.Write(8);
            m_Writer.Write(mxClass);
            m_Writer.Write(0);
            m_Writer.Write(miINT32);
            m_Writer.Write(8);
            m_Writer.Write(rows);
            m_Writer.Write(cols);
            m_Writer.Write(miINT8);
            m_Writer.Write(nameBytes.Length);
            m_Writer.Write(nameBytes);
            Pad(nameBytes.Length);
            m_Writer.Write(dataType);
            m_Writer.Write((int)dataBytes);
        }

        private static long Padded(long n)
        {
            return (n + 7) / 8 * 8;
        }

        private void Pad(long n)
        {
            m_Writer.Write(new byte[Padded(n) - n]);
        }
    }
}
