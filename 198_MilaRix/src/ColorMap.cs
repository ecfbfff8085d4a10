namespace MilaRix
{
    /// <summary>
    /// Colour maps for DrawColor: each row is one colour as A, R, G, B (0-255), the first row for the
    /// smallest value, the last for the largest.
    /// </summary>
    public class ColorMap
    {
        private readonly int m_Count;

        public ColorMap(int count = 64)
        {
            m_Count = count < 2 ? 2 : count;
        }

        /// <summary>
        /// Blends four colours in turn: blue, cyan, yellow, red.
        /// </summary>
        public int[,] Mix4()
        {
            int[][] keys = { new[] { 0, 0, 255 }, new[] { 0, 255, 255 }, new[] { 255, 255, 0 }, new[] { 255, 0, 0 } };
            int[,] map = new int[m_Count, 4];
            for (int i = 0; i < m_Count; i++)
            {
                double pos = (double)i / (m_Count - 1) * (keys.Length - 1);
                int k = pos >= keys.Length - 1 ? keys.Length - 2 : (int)pos;
                double t = pos - k;
                map[i, 0] = 255;
                for (int c = 0; c < 3; c++)
                    map[i, c + 1] = (int)System.Math.Round(keys[k][c] + (keys[k + 1][c] - keys[k][c]) * t);
            }
            return map;
        }
    }
}
