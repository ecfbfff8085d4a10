/*
 * Wraps four native algorithm objects (FFT, Intergral, PureModal and TPA) in disposable managed
 * classes, each holding one unmanaged pointer. Each constructor gets a pointer from
 * NativeAlgorithms.New, passes it to the matching Create call and keeps the result in m_pDHA. If
 * Create throws, a finally block hands the raw pointer to NativeAlgorithms.Delete. Public methods
 * pass m_pDHA and caller-owned unmanaged buffers to NativeAlgorithms and return its result
 * unchanged. Dispose runs the matching Release call, then Delete, then clears m_pDHA, so an
 * instance must not be used after it is disposed.
 */
using System;
using System.Runtime.InteropServices;



namespace DHManagedAlgorithms
{
    public class FFT : IDisposable
    {
        /// <summary>
        /// Native FFT object used by every public method as the first native argument; null if New
        /// returned null, and again after Dispose.
        /// </summary>
        private unsafe DHAlgorithms.FFTAlgorithm* m_pDHA;

        public unsafe FFT( int nDataCount, [MarshalAs(UnmanagedType.U1)]bool bIsOneSided )
        {
            DHAlgorithms.FFTAlgorithm* pNew = (DHAlgorithms.FFTAlgorithm*)NativeAlgorithms.New( 32u );
            // Becomes true only once Create has returned. If CreateFFTAlgorithm throws, it stays
            // false and the finally block deletes pNew rather than leaving it held by nobody.
            bool bConstructed = false;
            try
            {
                // When New returns null, Create is skipped and m_pDHA stays null without an
                // exception, so the wrapper then passes null to every native call.
                m_pDHA = pNew != null ? NativeAlgorithms.CreateFFTAlgorithm( pNew, nDataCount, bIsOneSided ) : null;
                bConstructed = true;
            }
            finally
            {
                if ( !bConstructed )
                    NativeAlgorithms.Delete( pNew );
            }
        }

        /// <summary>
        /// Same steps as the two-argument constructor, with bIsOneSided fixed to true.
        /// </summary>
        public unsafe FFT( int nDataCount )
        {
            DHAlgorithms.FFTAlgorithm* pNew = (DHAlgorithms.FFTAlgorithm*)NativeAlgorithms.New( 32u );
            bool bConstructed = false;
            try
            {
                m_pDHA = pNew != null ? NativeAlgorithms.CreateFFTAlgorithm( pNew, nDataCount, true ) : null;
                bConstructed = true;
            }
            finally
            {
                if ( !bConstructed )
                    NativeAlgorithms.Delete( pNew );
            }
        }

        /// <summary>
        /// Calls the native release step first and Delete second, the same order Dispose uses on
        /// the same pointer.
        /// </summary>
        private unsafe void ReleaseFFT()
        {
            DHAlgorithms.FFTAlgorithm* pObj = m_pDHA;

            if ( pObj != null )
            {
                NativeAlgorithms.ReleaseFFTAlgorithm( pObj );
                NativeAlgorithms.Delete( pObj );
            }
        }

        /// <summary>
        /// The caller's buffer is neither pinned nor copied here, so it must stay valid for the
        /// whole native call. The returned bool is marshaled as a single byte.
        /// </summary>
        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool Transform( double* pdSrcData )
        {
            return NativeAlgorithms.FFT( m_pDHA, pdSrcData );
        }

        /// <summary>
        /// GetSpec, GetAmple, GetPhase, GetReal and GetImag each make the native side write into a
        /// caller-supplied buffer. No length is checked here, so the caller must size each buffer
        /// for what the native side writes.
        /// </summary>
        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetSpec( ComplexFloat* pdcSpec )
        {
            return NativeAlgorithms.GetSpec( m_pDHA, pdcSpec );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetAmple( double* pdAmple )
        {
            return NativeAlgorithms.GetAmple( m_pDHA, pdAmple );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetPhase( double* pdPhase )
        {
            return NativeAlgorithms.GetPhase( m_pDHA, pdPhase );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetReal( double* pdReal )
        {
            return NativeAlgorithms.GetReal( m_pDHA, pdReal );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetImag( double* pdImag )
        {
            return NativeAlgorithms.GetImag( m_pDHA, pdImag );
        }

        /// <summary>
        /// Only the disposing path does any work. A call with false returns without touching m_pDHA
        /// or the native object.
        /// </summary>
        protected virtual unsafe void Dispose( [MarshalAs(UnmanagedType.U1)]bool disposing )
        {
            if ( disposing )
            {
                //可以进行资源释放
                DHAlgorithms.FFTAlgorithm* pObj = m_pDHA; //防止在析构函数里被调用两次

                if ( pObj != null )
                {
                    NativeAlgorithms.ReleaseFFTAlgorithm( pObj );
                    NativeAlgorithms.Delete( pObj );
                    // Clearing the field means a second Dispose reads null and skips both Release
                    // and Delete.
                    m_pDHA = null;
                }
            }
        }

        // 实现IDisposable中的Dispose方法
        public void Dispose()
        {
            // 必须为true
            Dispose( true );
            // Tells the runtime not to finalize this instance, because the native object has
            // already been released.
            GC.SuppressFinalize( this );
        }
    };

    public class Intergral : IDisposable
    {
        /// <summary>
        /// Native object shared by SetParams and GetIntergral. It is null if New returned null, and
        /// again after Dispose.
        /// </summary>
        private unsafe DHAlgorithms.IntergralAlgorithm* m_pDHA;

        public unsafe Intergral( int nDataCount )
        {
            DHAlgorithms.IntergralAlgorithm* pNew = (DHAlgorithms.IntergralAlgorithm*)NativeAlgorithms.New( 56u );
            bool bConstructed = false;
            try
            {
                // Follows the same construct-or-delete steps as FFT, with nDataCount forwarded
                // unchanged.
                m_pDHA = pNew != null ? NativeAlgorithms.CreateIntergral( pNew, nDataCount ) : null;
                bConstructed = true;
            }
            finally
            {
                if ( !bConstructed )
                    NativeAlgorithms.Delete( pNew );
            }
        }

        private unsafe void ReleaseIntergral()
        {
            DHAlgorithms.IntergralAlgorithm* pObj = m_pDHA;

            if ( pObj != null )
            {
                // Release comes before Delete, matching the order used in Dispose.
                NativeAlgorithms.ReleaseIntergralAlgorithm( pObj );
                NativeAlgorithms.Delete( pObj );
            }
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetParams( double dSampleFreq, double dCutoffFreq, int nIntergralTime )
        {
            // All three values go to the native side unchanged; no range checks are made here.
            return NativeAlgorithms.SetParams( m_pDHA, dSampleFreq, dCutoffFreq, nIntergralTime );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetParams( double dSampleFreq, double dCutoffFreq )
        {
            // Equivalent to the three-argument overload with nIntergralTime set to 1.
            return NativeAlgorithms.SetParams( m_pDHA, dSampleFreq, dCutoffFreq, 1 );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetParams( double dSampleFreq )
        {
            // Passes 0 for dCutoffFreq and 1 for nIntergralTime, so calling SetParams(fs) is the
            // same as calling SetParams(fs, 0, 1).
            return NativeAlgorithms.SetParams( m_pDHA, dSampleFreq, 0, 1 );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetIntergral( double* pdSrcData )
        {
            // Forwards the caller's buffer with a fixed third argument of 0.
            return NativeAlgorithms.GetIntergral( m_pDHA, pdSrcData, 0 );
        }

        protected virtual unsafe void Dispose( [MarshalAs(UnmanagedType.U1)]bool disposing )
        {
            if ( disposing )
            {
                //可以进行资源释放
                DHAlgorithms.IntergralAlgorithm* pObj = m_pDHA; //防止在析构函数里被调用两次

                if ( pObj != null )
                {
                    NativeAlgorithms.ReleaseIntergralAlgorithm( pObj );
                    NativeAlgorithms.Delete( pObj );
                    // Nulling the field makes any later Dispose call do nothing.
                    m_pDHA = null;
                }
            }
        }

        // 实现IDisposable中的Dispose方法
        public void Dispose()
        {
            // 必须为true
            Dispose( true );
            GC.SuppressFinalize( this );
        }
    };
    public class PureModal : IDisposable
    {
        /// <summary>
        /// Native object carrying state between Init, the sweep setup calls and the plan and power
        /// queries. It is null if New returned null, and again after Dispose.
        /// </summary>
        private unsafe DHAlgorithms.PureModalAlgorithm* m_pDHA;

        public unsafe PureModal()
        {
            DHAlgorithms.PureModalAlgorithm* pNew = (DHAlgorithms.PureModalAlgorithm*)NativeAlgorithms.New( 104u );
            bool bConstructed = false;
            try
            {
                // Same construct-or-delete steps as FFT; CreatePureModal takes only the pointer.
                m_pDHA = pNew != null ? NativeAlgorithms.CreatePureModal( pNew ) : null;
                bConstructed = true;
            }
            finally
            {
                if ( !bConstructed )
                    NativeAlgorithms.Delete( pNew );
            }
        }

        private unsafe void ReleasePureModal()
        {
            DHAlgorithms.PureModalAlgorithm* pObj = m_pDHA;

            if ( pObj != null )
            {
                // Release comes before Delete, matching the order used in Dispose.
                NativeAlgorithms.ReleasePureModalAlgorithm( pObj );
                NativeAlgorithms.Delete( pObj );
            }
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool Init( int nExciterNum, int nResponseNum, int nModalNum, int nMainModalPos, float* pdModalShape, float* pdModalFreq, float* pdModalDamp )
        {
            // The shape, frequency and damping arrays are caller-owned float buffers. Nothing here
            // checks their lengths against the counts passed with them.
            return NativeAlgorithms.Init( m_pDHA, nExciterNum, nResponseNum, nModalNum, nMainModalPos, pdModalShape, pdModalFreq, pdModalDamp );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetExciterPlan( int nPlanNum, int* pnPlanArrangement, float* pdForceRatio, float* pdPurityCoef )
        {
            // The arrangement, force-ratio and purity buffers are handed to the native side for
            // the plan number given.
            return NativeAlgorithms.GetExciterPlan( m_pDHA, nPlanNum, pnPlanArrangement, pdForceRatio, pdPurityCoef );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetSweepParam4Tune( int nSweepFreqNum, int nDataNum )
        {
            // Passes the sweep frequency count and data count through unchanged.
            return NativeAlgorithms.SetSweepParam4Tune( m_pDHA, nSweepFreqNum, nDataNum );
        }

        public unsafe float GetSweepIndicator( float dForceFreq, float* pdMainForce, float* pdResponse )
        {
            // Returns the native float value directly, with no success flag.
            return NativeAlgorithms.GetSweepIndicator( m_pDHA, dForceFreq, pdMainForce, pdResponse );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetFreqPlan( int nPlanNum, float* pdForceFreq, float* pdMaxPurity, float* pdModalShape )
        {
            // Output buffers belong to the caller and go straight to the native side.
            return NativeAlgorithms.GetFreqPlan( m_pDHA, nPlanNum, pdForceFreq, pdMaxPurity, pdModalShape );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool RecalForceRatio( float* pdMainForce, int* pnPlanArrangement, float* pdResponse, float* pdForceRatio )
        {
            // Passes the main-force, arrangement, response and force-ratio buffers in that order.
            return NativeAlgorithms.RecalForceRatio( m_pDHA, pdMainForce, pnPlanArrangement, pdResponse, pdForceRatio );
        }

        //识别复数参数

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool SetSweepParam4Identi( int nSweepFreqNum, int nDataNum, int nMainForcePos )
        {
            // Forwards nMainForcePos along with the two counts, unlike SetSweepParam4Tune, which
            // takes only the counts.
            return NativeAlgorithms.SetSweepParam4Identi( m_pDHA, nSweepFreqNum, nDataNum, nMainForcePos );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool CalcComplexPower( float dForceFreq, float* pdForceRatio, float* pdForce, float* pdResponse, float* dPowerReal, float* dPowerImag )
        {
            // dPowerReal and dPowerImag are pointers the native side writes through, not values.
            return NativeAlgorithms.CalcComplexPower( m_pDHA, dForceFreq, pdForceRatio, pdForce, pdResponse, dPowerReal, dPowerImag );

        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetComplexPower( float* dModalFreq, float* dModalDamp )
        {
            // Passes true as a fixed fourth argument; callers cannot choose that value.
            return NativeAlgorithms.GetComplexPower( m_pDHA, dModalFreq, dModalDamp, true );
        }

        public unsafe float GetSweepIndicator_Independent( int nDataCount, float* pdMainForce, int nResponseNum, float* pdResponse )
        {
            // Unlike GetSweepIndicator, this one takes the data count and response count
            // explicitly and returns the native float directly.
            return NativeAlgorithms.GetSweepIndicator_Independent( m_pDHA, nDataCount, pdMainForce, nResponseNum, pdResponse );
        }

        public unsafe float GetPhaseDiff( int nDataCount, float* pdForce, float* pdResponse )
        {
            // Returns the native float result; the two buffers hold nDataCount values as far as
            // the caller sets them up.
            return NativeAlgorithms.GetPhaseDiff( m_pDHA, nDataCount, pdForce, pdResponse );
        }

        protected virtual unsafe void Dispose( [MarshalAs(UnmanagedType.U1)]bool disposing )
        {
            if ( disposing )
            {
                //可以进行资源释放
                DHAlgorithms.PureModalAlgorithm* pObj = m_pDHA; //防止在析构函数里被调用两次

                if ( pObj != null )
                {
                    NativeAlgorithms.ReleasePureModalAlgorithm( pObj );
                    NativeAlgorithms.Delete( pObj );
                    // Clearing the field keeps a second Dispose from releasing the same pointer
                    // twice.
                    m_pDHA = null;
                }
            }
        }

        // 实现IDisposable中的Dispose方法
        public void Dispose()
        {
            // 必须为true
            Dispose( true );
            GC.SuppressFinalize( this );
        }
    }

    public class TPA : IDisposable
    {
        /// <summary>
        /// Native object used by the load-force, path-response and amplitude/phase calls. It is
        /// null if New returned null, and again after Dispose.
        /// </summary>
        private unsafe DHAlgorithms.TPAAlgorithm* m_pDHA;

        public unsafe TPA()
        {
            DHAlgorithms.TPAAlgorithm* pNew = (DHAlgorithms.TPAAlgorithm*)NativeAlgorithms.New( 1u );
            bool bConstructed = false;
            try
            {
                // Same construct-or-delete steps as the other classes; CreateTPA takes only the
                // pointer.
                m_pDHA = pNew != null ? NativeAlgorithms.CreateTPA( pNew ) : null;
                bConstructed = true;
            }
            finally
            {
                if ( !bConstructed )
                    NativeAlgorithms.Delete( pNew );
            }
        }

        private unsafe void ReleaseTPA()
        {
            DHAlgorithms.TPAAlgorithm* pObj = m_pDHA;

            if ( pObj != null )
            {
                // Release comes before Delete, matching the order used in Dispose.
                NativeAlgorithms.ReleaseTPAAlgorithm( pObj );
                NativeAlgorithms.Delete( pObj );
            }
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetLoadForce( int nReference, int nLoadForce, int nSpecLines, float* pdReference, float* pdH, float* pdLoadForce )
        {
            // Counts and buffers pass through unchanged and in the same order; pdLoadForce is the
            // output the caller provides.
            return NativeAlgorithms.GetLoadForce( m_pDHA, nReference, nLoadForce, nSpecLines, pdReference, pdH, pdLoadForce );
        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetPathResponse( int nPath, int nLoadForce, int nSpecLines, float* pdLoadForce, float* pdH, float* pdPathResponse )
        {
            // Takes load-force data as input, the reverse of GetLoadForce, where load force is the
            // output.
            return NativeAlgorithms.GetPathResponse( m_pDHA, nPath, nLoadForce, nSpecLines, pdLoadForce, pdH, pdPathResponse );

        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetAmpliPhase( int nDataCount, float* pdComplexData, float* pdAmpli, float* pdPhase )
        {
            // pdComplexData, pdAmpli and pdPhase are caller-owned; their lengths are not checked
            // against nDataCount here.
            return NativeAlgorithms.GetAmpliPhase( m_pDHA, nDataCount, pdComplexData, pdAmpli, pdPhase );

        }

        [return :MarshalAs(UnmanagedType.U1)]
        public unsafe bool GetAmpliPhase_DB( int nDataCount, float* pdComplexData, float* pdAmpli, float* pdPhase )
        {
            // Same arguments as GetAmpliPhase; only the native entry point differs.
            return NativeAlgorithms.GetAmpliPhase_DB( m_pDHA, nDataCount, pdComplexData, pdAmpli, pdPhase );

        }

        protected virtual unsafe void Dispose( [MarshalAs(UnmanagedType.U1)]bool disposing )
        {
            if ( disposing )
            {
                //可以进行资源释放
                DHAlgorithms.TPAAlgorithm* pObj = m_pDHA; //防止在析构函数里被调用两次

                if ( pObj != null )
                {
                    NativeAlgorithms.ReleaseTPAAlgorithm( pObj );
                    NativeAlgorithms.Delete( pObj );
                    // Nulling the field makes a repeated Dispose skip the native calls.
                    m_pDHA = null;
                }
            }
        }

        // 实现IDisposable中的Dispose方法
        public void Dispose()
        {
            // 必须为true
            Dispose( true );
            // Tells the runtime not to finalize this instance once the native object is gone.
            GC.SuppressFinalize( this );
        }
    }
}
