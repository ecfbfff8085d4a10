using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.InteropServices;

namespace DHAlgorithms
{
    // 本机算法对象：托管包装类用 New 分配的块存放，块内只保存算法状态的句柄
    internal struct FFTAlgorithm { public IntPtr hState; }
    internal struct IntergralAlgorithm { public IntPtr hState; }
    internal struct PureModalAlgorithm { public IntPtr hState; }
    internal struct TPAAlgorithm { }
}

namespace DHManagedAlgorithms
{
    /// <summary>
    /// 单精度复数，内存布局为实部、虚部
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ComplexFloat
    {
        public float Real;
        public float Imag;
    }

    /// <summary>
    /// 包装类调用的本机算法：FFT、频域积分、纯模态(力调谐)与传递路径分析
    /// </summary>
    internal static unsafe class NativeAlgorithms
    {
        #region 内存与状态句柄

        public static void* New( uint size )
        {
            return (void*)Marshal.AllocHGlobal( (int)size );
        }

        public static void Delete( void* p )
        {
            if ( p != null )
                Marshal.FreeHGlobal( (IntPtr)p );
        }

        private static IntPtr Attach( object state )
        {
            return GCHandle.ToIntPtr( GCHandle.Alloc( state ) );
        }

        private static void Detach( ref IntPtr h )
        {
            if ( h != IntPtr.Zero )
                GCHandle.FromIntPtr( h ).Free();
            h = IntPtr.Zero;
        }

        private static T Get<T>( IntPtr h ) where T : class
        {
            return h == IntPtr.Zero ? null : GCHandle.FromIntPtr( h ).Target as T;
        }

        #endregion

        #region 变换

        /// <summary>
        /// 复数离散傅里叶变换(原位)，2的幂用基2快速算法，其余长度直接计算；逆变换除以n
        /// </summary>
        private static void Dft( Complex[] x, bool inverse )
        {
            int n = x.Length;
            double sign = inverse ? 1 : -1;
            if ( ( n & ( n - 1 ) ) == 0 )
            {
                for ( int i = 1, j = 0; i < n; i++ )
                {
                    int bit = n >> 1;
                    for ( ; ( j & bit ) != 0; bit >>= 1 )
                        j ^= bit;
                    j |= bit;
                    if ( i < j )
                    {
                        Complex t = x[i]; x[i] = x[j]; x[j] = t;
                    }
                }
                for ( int len = 2; len <= n; len <<= 1 )
                {
                    Complex w = Complex.FromPolarCoordinates( 1, sign * 2 * Math.PI / len );
                    for ( int i = 0; i < n; i += len )
                    {
                        Complex wk = Complex.One;
                        for ( int k = 0; k < len / 2; k++ )
                        {
                            Complex u = x[i + k], v = x[i + k + len / 2] * wk;
                            x[i + k] = u + v;
                            x[i + k + len / 2] = u - v;
                            wk *= w;
                        }
                    }
                }
            }
            else
            {
                Complex[] y = new Complex[n];
                for ( int k = 0; k < n; k++ )
                    for ( int t = 0; t < n; t++ )
                        y[k] += x[t] * Complex.FromPolarCoordinates( 1, sign * 2 * Math.PI * ( (long)k * t % n ) / n );
                Array.Copy( y, x, n );
            }
            if ( inverse )
                for ( int i = 0; i < n; i++ )
                    x[i] /= n;
        }

        private static double Degree( Complex c )
        {
            return Math.Atan2( c.Imaginary, c.Real ) * 180 / Math.PI;
        }

        #endregion

        #region FFT

        private class FFTState
        {
            public int nCount;
            public bool bOneSided;
            public Complex[] aSpec; // 最近一次变换的谱，无变换时为null
        }

        public static DHAlgorithms.FFTAlgorithm* CreateFFTAlgorithm( DHAlgorithms.FFTAlgorithm* p, int nDataCount, bool bIsOneSided )
        {
            p->hState = Attach( new FFTState { nCount = nDataCount, bOneSided = bIsOneSided } );
            return p;
        }

        public static void ReleaseFFTAlgorithm( DHAlgorithms.FFTAlgorithm* p )
        {
            Detach( ref p->hState );
        }

        /// <summary>
        /// 实信号的谱，幅值按信号幅值标定：单边谱取0..n/2共n/2+1条谱线，直流与奈奎斯特线除以n，
        /// 其余除以n/2；双边谱n条谱线，全部除以n
        /// </summary>
        public static bool FFT( DHAlgorithms.FFTAlgorithm* p, double* pdSrcData )
        {
            FFTState s = p == null ? null : Get<FFTState>( p->hState );
            if ( s == null || pdSrcData == null || s.nCount <= 0 )
                return false;

            int n = s.nCount;
            Complex[] x = new Complex[n];
            for ( int i = 0; i < n; i++ )
                x[i] = pdSrcData[i];
            Dft( x, false );

            int nLines = s.bOneSided ? n / 2 + 1 : n;
            s.aSpec = new Complex[nLines];
            for ( int k = 0; k < nLines; k++ )
            {
                bool bEdge = k == 0 || 2 * k == n;
                s.aSpec[k] = x[k] / ( s.bOneSided && !bEdge ? n / 2.0 : n );
            }
            return true;
        }

        private static bool Output( DHAlgorithms.FFTAlgorithm* p, double* pdOut, Func<Complex, double> f )
        {
            FFTState s = p == null ? null : Get<FFTState>( p->hState );
            if ( s == null || s.aSpec == null || pdOut == null )
                return false;
            for ( int k = 0; k < s.aSpec.Length; k++ )
                pdOut[k] = f( s.aSpec[k] );
            return true;
        }

        public static bool GetSpec( DHAlgorithms.FFTAlgorithm* p, ComplexFloat* pdcSpec )
        {
            FFTState s = p == null ? null : Get<FFTState>( p->hState );
            if ( s == null || s.aSpec == null || pdcSpec == null )
                return false;
            for ( int k = 0; k < s.aSpec.Length; k++ )
            {
                pdcSpec[k].Real = (float)s.aSpec[k].Real;
                pdcSpec[k].Imag = (float)s.aSpec[k].Imaginary;
            }
            return true;
        }

        public static bool GetAmple( DHAlgorithms.FFTAlgorithm* p, double* pdAmple )
        {
            return Output( p, pdAmple, c => c.Magnitude );
        }

        /// <summary>
        /// 相位，单位为度
        /// </summary>
        public static bool GetPhase( DHAlgorithms.FFTAlgorithm* p, double* pdPhase )
        {
            return Output( p, pdPhase, Degree );
        }

        public static bool GetReal( DHAlgorithms.FFTAlgorithm* p, double* pdReal )
        {
            return Output( p, pdReal, c => c.Real );
        }

        public static bool GetImag( DHAlgorithms.FFTAlgorithm* p, double* pdImag )
        {
            return Output( p, pdImag, c => c.Imaginary );
        }

        #endregion

        #region 频域积分

        private class IntergralState
        {
            public int nCount;
            public double dSampleFreq;
            public double dCutoffFreq;
            public int nTimes;
            public bool bSet;
        }

        public static DHAlgorithms.IntergralAlgorithm* CreateIntergral( DHAlgorithms.IntergralAlgorithm* p, int nDataCount )
        {
            p->hState = Attach( new IntergralState { nCount = nDataCount } );
            return p;
        }

        public static void ReleaseIntergralAlgorithm( DHAlgorithms.IntergralAlgorithm* p )
        {
            Detach( ref p->hState );
        }

        /// <summary>
        /// nIntergralTime为积分次数(1:一次积分，2:二次积分)；低于截止频率的分量在积分时去除
        /// </summary>
        public static bool SetParams( DHAlgorithms.IntergralAlgorithm* p, double dSampleFreq, double dCutoffFreq, int nIntergralTime )
        {
            IntergralState s = p == null ? null : Get<IntergralState>( p->hState );
            if ( s == null || s.nCount <= 0 || dSampleFreq <= 0 || dCutoffFreq < 0 || dCutoffFreq >= dSampleFreq / 2 || nIntergralTime < 1 )
                return false;
            s.dSampleFreq = dSampleFreq;
            s.dCutoffFreq = dCutoffFreq;
            s.nTimes = nIntergralTime;
            s.bSet = true;
            return true;
        }

        /// <summary>
        /// 从pdSrcData[nStart]起的nDataCount个点做频域积分，结果写回原处。
        /// 每条谱线除以(j2πf)^次数；直流、奈奎斯特线及低于截止频率的谱线置零
        /// </summary>
        public static bool GetIntergral( DHAlgorithms.IntergralAlgorithm* p, double* pdSrcData, int nStart )
        {
            IntergralState s = p == null ? null : Get<IntergralState>( p->hState );
            if ( s == null || !s.bSet || pdSrcData == null || nStart < 0 )
                return false;

            int n = s.nCount;
            double* pd = pdSrcData + nStart;
            Complex[] x = new Complex[n];
            for ( int i = 0; i < n; i++ )
                x[i] = pd[i];
            Dft( x, false );

            for ( int k = 0; k < n; k++ )
            {
                double f = ( 2 * k <= n ? k : k - n ) * s.dSampleFreq / n;
                if ( k == 0 || 2 * k == n || Math.Abs( f ) < s.dCutoffFreq )
                    x[k] = Complex.Zero;
                else
                    x[k] /= Complex.Pow( new Complex( 0, 2 * Math.PI * f ), s.nTimes );
            }

            Dft( x, true );
            for ( int i = 0; i < n; i++ )
                pd[i] = x[i].Real;
            return true;
        }

        #endregion

        #region 纯模态

        private class SweepPoint
        {
            public double dFreq;
            public double dIndicator;
            public Complex[] aValue; // 调谐：各响应相对主激励力的相量；识别：复功率
        }

        private class PureModalState
        {
            public int nExciter, nResponse, nModal, nMain;
            public float[] aShape, aFreq, aDamp; // 振型按模态存放：aShape[模态 * nResponse + 响应点]
            public int nSweepNum, nDataNum, nMainForce = -1;
            public List<SweepPoint> lstTune = new List<SweepPoint>();
            public List<SweepPoint> lstIdenti = new List<SweepPoint>();
        }

        public static DHAlgorithms.PureModalAlgorithm* CreatePureModal( DHAlgorithms.PureModalAlgorithm* p )
        {
            p->hState = Attach( new PureModalState() );
            return p;
        }

        public static void ReleasePureModalAlgorithm( DHAlgorithms.PureModalAlgorithm* p )
        {
            Detach( ref p->hState );
        }

        private static PureModalState Modal( DHAlgorithms.PureModalAlgorithm* p )
        {
            PureModalState s = p == null ? null : Get<PureModalState>( p->hState );
            return s != null && s.aShape != null ? s : null;
        }

        /// <summary>
        /// 模态模型：pdModalShape为nModalNum×nResponseNum的振型，pdModalFreq为频率(Hz)，pdModalDamp为阻尼比
        /// </summary>
        public static bool Init( DHAlgorithms.PureModalAlgorithm* p, int nExciterNum, int nResponseNum, int nModalNum, int nMainModalPos, float* pdModalShape, float* pdModalFreq, float* pdModalDamp )
        {
            PureModalState s = p == null ? null : Get<PureModalState>( p->hState );
            if ( s == null || nExciterNum < 1 || nResponseNum < nExciterNum || nModalNum < 1 || nMainModalPos < 0 || nMainModalPos >= nModalNum
                || pdModalShape == null || pdModalFreq == null || pdModalDamp == null )
                return false;
            s.nExciter = nExciterNum;
            s.nResponse = nResponseNum;
            s.nModal = nModalNum;
            s.nMain = nMainModalPos;
            s.aShape = Copy( pdModalShape, nModalNum * nResponseNum );
            s.aFreq = Copy( pdModalFreq, nModalNum );
            s.aDamp = Copy( pdModalDamp, nModalNum );
            return true;
        }

        private static float[] Copy( float* pd, int n )
        {
            float[] a = new float[n];
            for ( int i = 0; i < n; i++ )
                a[i] = pd[i];
            return a;
        }

        /// <summary>
        /// 模态指示函数 1 - Σ|Re x||x| / Σ|x|²，纯模态(响应与力正交)时为1
        /// </summary>
        private static double Indicator( Complex[] x )
        {
            double num = 0, den = 0;
            foreach ( Complex c in x )
            {
                num += Math.Abs( c.Real ) * c.Magnitude;
                den += c.Magnitude * c.Magnitude;
            }
            return den > 0 ? 1 - num / den : 0;
        }

        /// <summary>
        /// 主激励力谱峰所在谱线上，各信号相对力相位的相量(幅值保持，相位以力为零)
        /// </summary>
        private static Complex[] Phasors( int nData, float* pdForce, int nSignal, float* pdSignal )
        {
            Complex[] f = new Complex[nData];
            for ( int i = 0; i < nData; i++ )
                f[i] = pdForce[i];
            Dft( f, false );
            int kPeak = 1;
            for ( int k = 2; 2 * k <= nData; k++ )
                if ( f[k].Magnitude > f[kPeak].Magnitude )
                    kPeak = k;

            Complex rot = f[kPeak].Magnitude > 0 ? Complex.Conjugate( f[kPeak] ) / f[kPeak].Magnitude : Complex.One;
            Complex[] x = new Complex[nSignal];
            for ( int r = 0; r < nSignal; r++ )
            {
                Complex sum = Complex.Zero;
                for ( int t = 0; t < nData; t++ )
                    sum += pdSignal[r * nData + t] * Complex.FromPolarCoordinates( 1, -2 * Math.PI * ( (long)kPeak * t % nData ) / nData );
                x[r] = sum * rot * 2 / nData;
            }
            return x;
        }

        /// <summary>
        /// 在主模态频率下，激振点为positions、力比为振型在激振点上的值(按最大值归一)时，响应的模态指示值
        /// </summary>
        private static double PlanPurity( PureModalState s, int[] positions, float[] ratio )
        {
            double f = s.aFreq[s.nMain];
            double max = positions.Max( i => Math.Abs( s.aShape[s.nMain * s.nResponse + i] ) );
            if ( max <= 0 )
                return 0;
            for ( int e = 0; e < positions.Length; e++ )
                ratio[e] = (float)( s.aShape[s.nMain * s.nResponse + positions[e]] / max );

            Complex[] x = new Complex[s.nResponse];
            for ( int m = 0; m < s.nModal; m++ )
            {
                double fr = s.aFreq[m];
                Complex q = Complex.Zero;
                for ( int e = 0; e < positions.Length; e++ )
                    q += s.aShape[m * s.nResponse + positions[e]] * ratio[e];
                q /= new Complex( fr * fr - f * f, 2 * s.aDamp[m] * fr * f );
                for ( int r = 0; r < s.nResponse; r++ )
                    x[r] += s.aShape[m * s.nResponse + r] * q;
            }
            return Indicator( x );
        }

        /// <summary>
        /// 在nResponseNum个测点中选nExciterNum个激振点的所有组合里，给出纯度最高的nPlanNum个方案：
        /// 每个方案的激振点序号、力比与纯度
        /// </summary>
        public static bool GetExciterPlan( DHAlgorithms.PureModalAlgorithm* p, int nPlanNum, int* pnPlanArrangement, float* pdForceRatio, float* pdPurityCoef )
        {
            PureModalState s = Modal( p );
            if ( s == null || nPlanNum < 1 || pnPlanArrangement == null || pdForceRatio == null || pdPurityCoef == null )
                return false;

            var plans = new List<Tuple<int[], float[], double>>();
            int[] pos = Enumerable.Range( 0, s.nExciter ).ToArray();
            while ( true )
            {
                float[] ratio = new float[s.nExciter];
                plans.Add( Tuple.Create( (int[])pos.Clone(), ratio, PlanPurity( s, pos, ratio ) ) );
                int i = s.nExciter - 1;
                while ( i >= 0 && pos[i] == s.nResponse - s.nExciter + i )
                    i--;
                if ( i < 0 )
                    break;
                pos[i]++;
                for ( int j = i + 1; j < s.nExciter; j++ )
                    pos[j] = pos[j - 1] + 1;
            }
            if ( nPlanNum > plans.Count )
                return false;

            var best = plans.OrderByDescending( t => t.Item3 ).Take( nPlanNum ).ToList();
            for ( int n = 0; n < nPlanNum; n++ )
            {
                for ( int e = 0; e < s.nExciter; e++ )
                {
                    pnPlanArrangement[n * s.nExciter + e] = best[n].Item1[e];
                    pdForceRatio[n * s.nExciter + e] = best[n].Item2[e];
                }
                pdPurityCoef[n] = (float)best[n].Item3;
            }
            return true;
        }

        public static bool SetSweepParam4Tune( DHAlgorithms.PureModalAlgorithm* p, int nSweepFreqNum, int nDataNum )
        {
            PureModalState s = Modal( p );
            if ( s == null || nSweepFreqNum < 1 || nDataNum < 4 )
                return false;
            s.nSweepNum = nSweepFreqNum;
            s.nDataNum = nDataNum;
            s.lstTune.Clear();
            return true;
        }

        /// <summary>
        /// 一个扫频点：主激励力与各响应(nResponseNum×nDataNum)的模态指示值，并记入调谐扫频记录；参数无效时返回0
        /// </summary>
        public static float GetSweepIndicator( DHAlgorithms.PureModalAlgorithm* p, float dForceFreq, float* pdMainForce, float* pdResponse )
        {
            PureModalState s = Modal( p );
            if ( s == null || s.nDataNum <= 0 || pdMainForce == null || pdResponse == null )
                return 0;
            Complex[] x = Phasors( s.nDataNum, pdMainForce, s.nResponse, pdResponse );
            double ind = Indicator( x );
            if ( s.lstTune.Count < s.nSweepNum )
                s.lstTune.Add( new SweepPoint { dFreq = dForceFreq, dIndicator = ind, aValue = x } );
            return (float)ind;
        }

        /// <summary>
        /// 调谐扫频记录中，模态指示值的峰(不低于相邻频率点)按高低取nPlanNum个：频率、纯度、
        /// 振型(响应正交分量，按最大绝对值归一，每个方案nResponseNum个)
        /// </summary>
        public static bool GetFreqPlan( DHAlgorithms.PureModalAlgorithm* p, int nPlanNum, float* pdForceFreq, float* pdMaxPurity, float* pdModalShape )
        {
            PureModalState s = Modal( p );
            if ( s == null || nPlanNum < 1 || pdForceFreq == null || pdMaxPurity == null || pdModalShape == null )
                return false;

            List<SweepPoint> pts = s.lstTune.OrderBy( t => t.dFreq ).ToList();
            List<SweepPoint> peaks = pts.Where( ( t, i ) => ( i == 0 || t.dIndicator >= pts[i - 1].dIndicator )
                && ( i == pts.Count - 1 || t.dIndicator >= pts[i + 1].dIndicator ) ).OrderByDescending( t => t.dIndicator ).ToList();
            if ( peaks.Count < nPlanNum )
                return false;

            for ( int n = 0; n < nPlanNum; n++ )
            {
                pdForceFreq[n] = (float)peaks[n].dFreq;
                pdMaxPurity[n] = (float)peaks[n].dIndicator;
                double max = peaks[n].aValue.Max( c => Math.Abs( c.Imaginary ) );
                for ( int r = 0; r < s.nResponse; r++ )
                    pdModalShape[n * s.nResponse + r] = max > 0 ? (float)( peaks[n].aValue[r].Imaginary / max ) : 0;
            }
            return true;
        }

        /// <summary>
        /// 按实测响应修正力比：各激振点响应的正交分量，按绝对值最大者归一
        /// </summary>
        public static bool RecalForceRatio( DHAlgorithms.PureModalAlgorithm* p, float* pdMainForce, int* pnPlanArrangement, float* pdResponse, float* pdForceRatio )
        {
            PureModalState s = Modal( p );
            if ( s == null || s.nDataNum <= 0 || pdMainForce == null || pnPlanArrangement == null || pdResponse == null || pdForceRatio == null )
                return false;
            Complex[] x = Phasors( s.nDataNum, pdMainForce, s.nResponse, pdResponse );
            double max = 0;
            for ( int e = 0; e < s.nExciter; e++ )
            {
                if ( pnPlanArrangement[e] < 0 || pnPlanArrangement[e] >= s.nResponse )
                    return false;
                max = Math.Max( max, Math.Abs( x[pnPlanArrangement[e]].Imaginary ) );
            }
            if ( max <= 0 )
                return false;
            for ( int e = 0; e < s.nExciter; e++ )
                pdForceRatio[e] = (float)( x[pnPlanArrangement[e]].Imaginary / max );
            return true;
        }

        public static bool SetSweepParam4Identi( DHAlgorithms.PureModalAlgorithm* p, int nSweepFreqNum, int nDataNum, int nMainForcePos )
        {
            PureModalState s = Modal( p );
            if ( s == null || nSweepFreqNum < 2 || nDataNum < 4 || nMainForcePos < 0 || nMainForcePos >= s.nExciter )
                return false;
            s.nSweepNum = nSweepFreqNum;
            s.nDataNum = nDataNum;
            s.nMainForce = nMainForcePos;
            s.lstIdenti.Clear();
            return true;
        }

        /// <summary>
        /// 复功率 Σ r_i·F·conj(V_i) / |F|²：F为主激励力(pdForce中第nMainForcePos行)，r_i为力比，
        /// V_i为第i个激振点的响应(pdResponse为nExciterNum×nDataNum)；结果记入识别扫频记录
        /// </summary>
        public static bool CalcComplexPower( DHAlgorithms.PureModalAlgorithm* p, float dForceFreq, float* pdForceRatio, float* pdForce, float* pdResponse, float* dPowerReal, float* dPowerImag )
        {
            PureModalState s = Modal( p );
            if ( s == null || s.nMainForce < 0 || pdForceRatio == null || pdForce == null || pdResponse == null || dPowerReal == null || dPowerImag == null )
                return false;
            float* pdMain = pdForce + s.nMainForce * s.nDataNum;
            Complex[] f = Phasors( s.nDataNum, pdMain, 1, pdMain );
            if ( f[0].Magnitude <= 0 )
                return false;
            Complex[] v = Phasors( s.nDataNum, pdMain, s.nExciter, pdResponse );
            Complex power = Complex.Zero;
            for ( int e = 0; e < s.nExciter; e++ )
                power += pdForceRatio[e] * f[0] * Complex.Conjugate( v[e] );
            power /= f[0].Magnitude * f[0].Magnitude;

            *dPowerReal = (float)power.Real;
            *dPowerImag = (float)power.Imaginary;
            if ( s.lstIdenti.Count < s.nSweepNum )
                s.lstIdenti.Add( new SweepPoint { dFreq = dForceFreq, aValue = new[] { power } } );
            return true;
        }

        /// <summary>
        /// 由识别扫频记录求模态频率与阻尼比。bVelocity为true时响应为速度，共振处无功功率(虚部)过零，
        /// D=-Im/Re；否则(位移、加速度)实部过零，D=Re/Im。D=(fn²-f²)/(2ζ·fn·f)由正变负处线性插值得fn，
        /// 该处斜率dD/df=-1/(ζ·fn)得ζ
        /// </summary>
        public static bool GetComplexPower( DHAlgorithms.PureModalAlgorithm* p, float* dModalFreq, float* dModalDamp, bool bVelocity )
        {
            PureModalState s = Modal( p );
            if ( s == null || dModalFreq == null || dModalDamp == null )
                return false;
            List<SweepPoint> pts = s.lstIdenti.OrderBy( t => t.dFreq ).ToList();
            double[] d = pts.Select( t => bVelocity ? -t.aValue[0].Imaginary / t.aValue[0].Real : t.aValue[0].Real / t.aValue[0].Imaginary ).ToArray();
            for ( int i = 0; i + 1 < pts.Count; i++ )
            {
                if ( d[i] >= 0 && d[i + 1] < 0 )
                {
                    double df = pts[i + 1].dFreq - pts[i].dFreq;
                    double fn = pts[i].dFreq + d[i] * df / ( d[i] - d[i + 1] );
                    double slope = ( d[i + 1] - d[i] ) / df;
                    *dModalFreq = (float)fn;
                    *dModalDamp = (float)( -1 / ( fn * slope ) );
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 与GetSweepIndicator相同的指示值，点数与响应数由参数给出，不记入扫频记录
        /// </summary>
        public static float GetSweepIndicator_Independent( DHAlgorithms.PureModalAlgorithm* p, int nDataCount, float* pdMainForce, int nResponseNum, float* pdResponse )
        {
            if ( p == null || nDataCount < 4 || nResponseNum < 1 || pdMainForce == null || pdResponse == null )
                return 0;
            return (float)Indicator( Phasors( nDataCount, pdMainForce, nResponseNum, pdResponse ) );
        }

        /// <summary>
        /// 响应相对力的相位差(度)，取力谱峰所在谱线
        /// </summary>
        public static float GetPhaseDiff( DHAlgorithms.PureModalAlgorithm* p, int nDataCount, float* pdForce, float* pdResponse )
        {
            if ( p == null || nDataCount < 4 || pdForce == null || pdResponse == null )
                return 0;
            return (float)Degree( Phasors( nDataCount, pdForce, 1, pdResponse )[0] );
        }

        #endregion

        #region 传递路径分析

        public static DHAlgorithms.TPAAlgorithm* CreateTPA( DHAlgorithms.TPAAlgorithm* p )
        {
            return p;
        }

        public static void ReleaseTPAAlgorithm( DHAlgorithms.TPAAlgorithm* p )
        {
        }

        // 复数数据按(实部,虚部)交错存放
        private static Complex At( float* pd, int i )
        {
            return new Complex( pd[2 * i], pd[2 * i + 1] );
        }

        private static void Put( float* pd, int i, Complex c )
        {
            pd[2 * i] = (float)c.Real;
            pd[2 * i + 1] = (float)c.Imaginary;
        }

        /// <summary>
        /// 逆矩阵法求工作载荷：每条谱线上由参考点响应X与频响H按最小二乘解 F=(HᴴH)⁻¹HᴴX。
        /// pdReference为nReference×nSpecLines，pdH为nReference×nLoadForce×nSpecLines，
        /// pdLoadForce为nLoadForce×nSpecLines，均为复数；参考点少于载荷数或矩阵奇异时返回false
        /// </summary>
        public static bool GetLoadForce( DHAlgorithms.TPAAlgorithm* p, int nReference, int nLoadForce, int nSpecLines, float* pdReference, float* pdH, float* pdLoadForce )
        {
            if ( p == null || nLoadForce < 1 || nReference < nLoadForce || nSpecLines < 1 || pdReference == null || pdH == null || pdLoadForce == null )
                return false;

            int m = nLoadForce;
            for ( int l = 0; l < nSpecLines; l++ )
            {
                Complex[,] a = new Complex[m, m + 1];
                for ( int i = 0; i < m; i++ )
                {
                    for ( int r = 0; r < nReference; r++ )
                    {
                        Complex hri = Complex.Conjugate( At( pdH, ( r * m + i ) * nSpecLines + l ) );
                        for ( int j = 0; j < m; j++ )
                            a[i, j] += hri * At( pdH, ( r * m + j ) * nSpecLines + l );
                        a[i, m] += hri * At( pdReference, r * nSpecLines + l );
                    }
                }

                // 列主元高斯消元
                for ( int c = 0; c < m; c++ )
                {
                    int piv = c;
                    for ( int i = c + 1; i < m; i++ )
                        if ( a[i, c].Magnitude > a[piv, c].Magnitude )
                            piv = i;
                    if ( a[piv, c].Magnitude < 1e-30 )
                        return false;
                    for ( int j = c; j <= m; j++ )
                    {
                        Complex t = a[c, j]; a[c, j] = a[piv, j]; a[piv, j] = t;
                    }
                    for ( int i = 0; i < m; i++ )
                    {
                        if ( i == c )
                            continue;
                        Complex k = a[i, c] / a[c, c];
                        for ( int j = c; j <= m; j++ )
                            a[i, j] -= k * a[c, j];
                    }
                }
                for ( int i = 0; i < m; i++ )
                    Put( pdLoadForce, i * nSpecLines + l, a[i, m] / a[i, i] );
            }
            return true;
        }

        /// <summary>
        /// 各路径贡献：第p个目标点上第j个载荷的贡献 H[p][j]·F[j]。pdH为nPath×nLoadForce×nSpecLines，
        /// pdPathResponse同样排列，均为复数
        /// </summary>
        public static bool GetPathResponse( DHAlgorithms.TPAAlgorithm* p, int nPath, int nLoadForce, int nSpecLines, float* pdLoadForce, float* pdH, float* pdPathResponse )
        {
            if ( p == null || nPath < 1 || nLoadForce < 1 || nSpecLines < 1 || pdLoadForce == null || pdH == null || pdPathResponse == null )
                return false;
            for ( int n = 0; n < nPath; n++ )
                for ( int j = 0; j < nLoadForce; j++ )
                    for ( int l = 0; l < nSpecLines; l++ )
                    {
                        int i = ( n * nLoadForce + j ) * nSpecLines + l;
                        Put( pdPathResponse, i, At( pdH, i ) * At( pdLoadForce, j * nSpecLines + l ) );
                    }
            return true;
        }

        private static bool AmpliPhase( int nDataCount, float* pdComplexData, float* pdAmpli, float* pdPhase, bool bDB )
        {
            if ( nDataCount < 1 || pdComplexData == null || pdAmpli == null || pdPhase == null )
                return false;
            for ( int i = 0; i < nDataCount; i++ )
            {
                Complex c = At( pdComplexData, i );
                pdAmpli[i] = (float)( bDB ? 20 * Math.Log10( c.Magnitude ) : c.Magnitude );
                pdPhase[i] = (float)Degree( c );
            }
            return true;
        }

        /// <summary>
        /// 复数序列的幅值与相位(度)
        /// </summary>
        public static bool GetAmpliPhase( DHAlgorithms.TPAAlgorithm* p, int nDataCount, float* pdComplexData, float* pdAmpli, float* pdPhase )
        {
            return p != null && AmpliPhase( nDataCount, pdComplexData, pdAmpli, pdPhase, false );
        }

        /// <summary>
        /// 幅值取分贝 20·lg|z|(参考值1)，相位同GetAmpliPhase
        /// </summary>
        public static bool GetAmpliPhase_DB( DHAlgorithms.TPAAlgorithm* p, int nDataCount, float* pdComplexData, float* pdAmpli, float* pdPhase )
        {
            return p != null && AmpliPhase( nDataCount, pdComplexData, pdAmpli, pdPhase, true );
        }

        #endregion
    }
}
