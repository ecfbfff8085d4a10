namespace ViewControl
{
    /// <summary>
    /// Fitted curve data of one calculation type
    /// </summary>
    public class ResultData
    {
        public int CalType;
        public bool IsRedResult;
        public float[] XData;
        public float[] YData;

        public ResultData(int caltype, bool isred, double[] xdata, double[] ydata)
        {
            CalType = caltype;
            IsRedResult = isred;
            SetData(xdata, ydata);
        }

        /// <summary>
        /// Stores the curve points as single precision values
        /// </summary>
        public void SetData(double[] xdata, double[] ydata)
        {
            // Sized from each input separately, but the loop runs over xdata only; ydata must be
            // at least as long as xdata or indexing throws.
            XData = new float[xdata.Length];
            YData = new float[ydata.Length];
            for (int i = 0; i < xdata.Length; i++)
            {
                // Narrowing to float loses precision beyond about seven significant digits.
                XData[i] = (float)xdata[i];
                YData[i] = (float)ydata[i];
            }
        }
    }
}
