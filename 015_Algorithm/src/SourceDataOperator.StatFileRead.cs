using System.Collections.Generic;

namespace Algorithm
{
    public partial class SourceDataOperator
    {
        /// <summary>
        /// 数据文件路径
        /// </summary>
        public string FilePath()
        {
            return m_FileProxy.m_strFilePath;
        }

        /// <summary>
        /// 从文件读统计型数据：Y为保存的统计值，X为统计点序号，没有瀑布图数据
        /// </summary>
        public long ReadStatDataFromFile(int instantIndex, long start, long count, out float[] lstYData, out float[] lstXData, out List<float[]> lstZData)
        {
            lstZData = new List<float[]>();
            int readCount = ReadStatData(-1, start, count, out lstYData);
            lstXData = new float[readCount];
            for (int i = 0; i < readCount; i++)
            {
                lstXData[i] = start + i;
            }
            return readCount;
        }

        /// <summary>
        /// 一段统计型数据的读法（信号的ReadStatDataFromFile）
        /// </summary>
        public delegate long StatReader(int instantIndex, long start, long count, out float[] lstYData, out float[] lstXData, out List<float[]> lstZData);

        /// <summary>
        /// 按文件中实际存在的数据段分段读统计型数据，每段用read读（缺省按本文件的统计值读）
        /// </summary>
        public long ReadStatDataFromFileEx(int instantIndex, long start, long count, out List<DATAPOS> lstPos, out List<float[]> lstYData, out List<float[]> lstXData, out List<List<float[]>> lstZData, StatReader read = null)
        {
            read = read ?? ReadStatDataFromFile;
            lstYData = new List<float[]>();
            lstXData = new List<float[]>();
            lstZData = new List<List<float[]>>();
            if (!GetExistDatSection(instantIndex, start, count, out lstPos))
            {
                return 0;
            }
            long readCount = 0;
            foreach (DATAPOS pos in lstPos)
            {
                float[] yData, xData;
                List<float[]> zData;
                readCount += read(instantIndex, pos.nTotalDataPos, pos.nPerDataCount, out yData, out xData, out zData);
                lstYData.Add(yData);
                lstXData.Add(xData);
                lstZData.Add(zData);
            }
            return readCount;
        }
    }
}
