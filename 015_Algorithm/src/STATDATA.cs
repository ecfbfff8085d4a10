/*
 * Holds one record plus its sample array; Clone copies the value fields and gives the copy its own
 * zData array, so changing one copy's samples leaves the other unchanged.
 */
using System;

namespace Algorithm
{
    public struct STATDATA
    {
        public int instantIndex;	// 单稳态指针索引
        public int nSaveIndex;		// 单稳态在数据存储中的位置
        public double time;			// 单稳态发生的时间（时基时间）
        public float statValue;		// 单稳态阈值
        public float[] zData;		// 纵波数据

        // 深拷贝
        public STATDATA Clone()
        {
            // 先克隆数据成员的拷贝
            STATDATA statData = (STATDATA)MemberwiseClone();

            // A null zData stays null in the copy.
            if (zData != null)
            {
                // 克隆数据
                statData.zData = new float[zData.Length];
                // BlockCopy counts bytes, so 100 floats take 400 bytes.
                Buffer.BlockCopy(zData, 0, statData.zData, 0, zData.Length * sizeof(float));
            }

            return statData;
        }
    }
}
