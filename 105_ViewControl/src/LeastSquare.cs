/*
 * Fits a straight line y = Slope·x + Intercept to paired samples by ordinary least squares,
 * summing in double and returning float results. y must hold at least x.Length values. With empty
 * input, or with every x equal, the shared denominator is zero and the division yields NaN or
 * infinity.
 */
namespace ViewControl
{
    class LeastSquare
    {
        public static void Cal(float[] x, float[] y, out float Slope, out float Intercept)
        {
            int num = x.Length;

            double first = 0;

            double Second = 0;

            for (int i = 0; i < num; i++)
            {
                first += x[i] * x[i];
            }
            // first ends as n·Σx² − (Σx)², the denominator of the slope.
            first *= num;

            double second = 0;

            for (int i = 0; i < num; i++)
            {
                second += x[i];
            }

            second *= second;

            first -= second;

            for (int i = 0; i < num; i++)
            {
                Second += x[i] * y[i];
            }
            Second *= num;

            double LastSecond = 0;
            double LastFirst = 0;
            for (int i = 0; i < num; i++)
            {
                LastSecond += x[i];
                LastFirst += y[i];
            }

            Second -= LastSecond * LastFirst;

            // Example: x = {1,2,3}, y = {2,4,6} gives first = 3·14 − 36 = 6 and Second = 3·28 −
            // 6·12 = 12, so Slope = 2.
            Slope = (float)(Second / first);

            LastSecond = 0;
            LastFirst = 0;
            for (int i = 0; i < num; i++)
            {
                LastSecond += x[i] * x[i];
                LastFirst += y[i];
            }

            Second = LastSecond * LastFirst;

            LastSecond = 0;
            LastFirst = 0;
            for (int i = 0; i < num; i++)
            {
                LastSecond += x[i];
                LastFirst += x[i] * y[i];
            }

            Second -= LastSecond * LastFirst;

            Intercept = (float)(Second / first);

            LastSecond = 0;
            LastFirst = 0;
            for (int i = 0; i < num; i++)
            {
                LastSecond += x[i];
                LastFirst += y[i];
            }
            LastSecond /= num;
            LastFirst /= num;

            // The returned intercept is mean(y) − Slope·mean(x); for the example above this is 4 −
            // 2·2 = 0.
            Intercept = (float)(LastFirst - LastSecond * Slope);
        }
    }
}
