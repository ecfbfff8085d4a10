/*
 * Computes discrete Fourier transforms in two independent ways. The instance methods wrap the
 * native FFTW library: they create a plan, run one backward transform into a cached complex output
 * buffer, and destroy the plan on release. A kkifft call must come before GetReal or GetImag can
 * return its result. The static kkfft runs a managed radix-2 transform and does not touch the
 * instance state; its grow-only scratch arrays are shared by every call.
 */
using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    public class KKFFT
    {
        public const Int32 FFTW_FORWARD = -1;
        public const Int32 FFTW_BACKWARD = 1;
        public const Int32 FFTW_ESTIMATE = 0;

        private Int32     m_nDataCount = 0;
        protected dcomplex[] m_aInput = null;
        protected dcomplex[] m_aOutput = null;
        protected IntPtr m_plan = IntPtr.Zero;

        protected static double[] m_dblpr = null;
        protected static double[] m_dblpi = null;
        protected static double[] m_dblfr = null;
        protected static double[] m_dblfi = null;

        [DllImport("RFFTW2dll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "fftw_one")]
        public static extern void fftw_one(IntPtr handle, ref dcomplex Input, ref dcomplex Output);

        [DllImport("RFFTW2dll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr fftw_create_plan(Int32 nDataCount, Int32 direction, Int32 nFLag);

        [DllImport("RFFTW2dll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void fftw_destroy_plan(IntPtr handle);

        /// <summary>
        /// Keeps the existing buffers and plan when the length is unchanged. Otherwise it destroys
        /// the old plan, allocates n-element arrays and builds a plan with direction 1
        /// (FFTW_BACKWARD) and flag 0 (FFTW_ESTIMATE).
        /// </summary>
        private void AllocBuffer(Int32 nDataCount)
        {
            if( nDataCount == m_nDataCount )
                return;

            Releasefftw();

            m_aInput  = new dcomplex[nDataCount];
            m_aOutput = new dcomplex[nDataCount];

            m_nDataCount = nDataCount;
            m_plan = fftw_create_plan( m_nDataCount, 1, 0 );
        }

        public void Releasefftw()
        {
            if( m_plan != IntPtr.Zero )
            {
                fftw_destroy_plan( m_plan );
                m_plan = IntPtr.Zero;
            }

            // Resetting the count forces the next AllocBuffer to rebuild the plan even for the
            // same length. The arrays themselves are kept.
            m_nDataCount = 0;
        }

        /// <summary>
        /// Only empty or null input returns early. xr and xi must still hold at least n elements,
        /// or the copy loops throw.
        /// </summary>
        public void kkifft(Int32 n, double[] xr, double[] xi)
        {
            Int32 i;

            if( xr == null )
                return;

            if( xi == null )
                return;

            if( n <= 0 )
                return;

            AllocBuffer(n);
               
            for( i=0; i<m_nDataCount; i++ )
                m_aInput[i].re = xr[i];

            for( i=0; i<m_nDataCount; i++ )
                m_aInput[i].im = xi[i];
        
            // Passing the first elements by reference lets the native code read and write n
            // contiguous values starting at each array.
            fftw_one( m_plan, ref m_aInput[0], ref m_aOutput[0] );

            for( i=0; i<m_nDataCount; i++ )
                m_aOutput[i].re /= m_nDataCount;

            // Dividing the imaginary part by -n, after the real part by n, leaves the output as
            // the conjugate of the backward transform scaled by 1/n.
            for( i=0; i<m_nDataCount; i++ )
                m_aOutput[i].im /= -m_nDataCount;

            return;
        }

        /// <summary>
        /// The length check only rejects an empty array, so pSpec must still hold at least n
        /// elements. Input is halved and only the imaginary sign is flipped, with no division by n.
        /// </summary>
        public void kkifft(Int32 n, fcomplex[] pSpec)
        {
            int i;

            if( pSpec == null )
                return;

            if( pSpec.GetLength(0) <= 0 )
                return;

            if( n <= 0 )
                return;

            AllocBuffer(n);

            for( i=0; i<m_nDataCount; i++ )
            {
                m_aInput[i].re = pSpec[i].re / 2.0F;
                m_aInput[i].im = pSpec[i].im / 2.0F;
            }

            fftw_one( m_plan, ref m_aInput[0], ref m_aOutput[0] );

            for( i=0; i<m_nDataCount; i++ )
                m_aOutput[i].im = -m_aOutput[i].im;

            return;
        }

        /// <summary>
        /// Copies the last transform's output, narrowed to float. It fails only for a null target,
        /// no output buffer yet, or a target shorter than the current length. After Releasefftw the
        /// length is 0, so it succeeds and copies nothing.
        /// </summary>
        public bool GetReal(float[] aReal)
        {
            Int32 i;

            if( aReal == null )
                return false;

            if( m_aOutput == null )
                return false;

            if( aReal.GetLength(0) < m_nDataCount ) 
                return false;

            for( i=0; i<m_nDataCount; i++ )
                aReal[i] = (float)m_aOutput[i].re;

            return true;
        }

        public bool GetImag(float[] aImag)
        {
            Int32 i;

            if( aImag == null )
                return false;

            if( m_aOutput == null )
                return false;

            if( aImag.GetLength(0) < m_nDataCount ) 
                return false;

            for( i=0; i<m_nDataCount; i++ )
                aImag[i] = (float)m_aOutput[i].im;

            return true;
        }


        /// <summary>
        /// In-place radix-2 decimation-in-time transform; n should be a power of two. l = 0 runs
        /// forward, any other value runs inverse. fr and fi receive the spectrum, while pr and pi
        /// are overwritten.
        /// </summary>
        public static Int32 kkfft(float[] pr, float[] pi, Int32 n, float[] fr, float[] fi, Int32 l)
        {
            double[]  pr1, pi1, fr1, fi1;
            Int32  it, m, k, ir, i, j, nv, l0;
            double p, q, s, vr, vi, u, v;

            if( m_dblpr == null || m_dblpr.GetLength(0) < n )
            {
                m_dblpr = new double[n];
                m_dblpi = new double[n];
                m_dblfr = new double[n];
                m_dblfi = new double[n];
            }

            pr1 = m_dblpr;
            pi1 = m_dblpi;
            fr1 = m_dblfr;
            fi1 = m_dblfi;

            // k is log2(n) rounded, so n = 8 gives k = 3.
            k=(Int32)(Math.Log(n) /Math.Log(2.0)+0.5);  
            
            for( i=0; i<n; i++ )
            {
                pr1[i] = pr[i];
                pi1[i] = pi[i];
            }

            // Bit-reversed reordering: for n = 8, it = 1 (001) reads index ir = 4 (100).
            for( it=0; it<n; it++ )
            {
                m  = it;
                ir = 0;

                for( i=0; i<k; i++ )
                {
                    j  = m/2;
                    ir = 2*ir + (m-2*j);
                    m  = j;
                }

                fr1[it] = pr1[ir];
                fi1[it] = pi1[ir];
            }

            // Builds a table of powers of w = exp(-2πi/n); the inverse conjugates w.
            pr1[0] = 1.0;
            pi1[0] = 0.0;
            p = 6.283185307179586D / n;
            pr1[1] = Math.Cos(p);
            pi1[1] = -Math.Sin(p);

            if( l != 0 )
                pi1[1] = -pi1[1];

            // Each power is the previous one times w, using three multiplications: real = p - q,
            // imaginary = s - p - q.
            for( i=2; i<n; i++ ) 
            {
                p = pr1[i-1]*pr1[1];
                q = pi1[i-1]*pi1[1];
                s = (pr1[i-1] + pi1[i-1])*(pr1[1]+pi1[1]);
                pr1[i]=p-q;
                pi1[i]=s-p-q;
            }

            // The first stage butterflies adjacent pairs, whose twiddle factor is 1.
            for( it=0; it<n-1; it+=2 )
            {
                vr = fr1[it];
                vi = fi1[it];
                fr1[it]   = vr + fr1[it+1];
                fi1[it]   = vi + fi1[it+1];
                fr1[it+1] = vr - fr1[it+1];
                fi1[it+1] = vi - fi1[it+1];
            }

            m  = n/2;
            nv = 2;

            // The remaining k - 1 stages double the block size nv and halve the twiddle stride m.
            // For n = 8, the stages are (nv = 4, m = 2) and then (nv = 8, m = 1).
            for( l0=k-2; l0>=0; l0-- )
            {
                m  = m/2;
                nv = 2*nv;

                for( it=0; it<=(m-1)*nv; it+=nv )
                {
                    for( j=0; j<=nv/2-1; j++ )
                    {
                        p = pr1[m*j] * fr1[it+j+nv/2];
                        q = pi1[m*j] * fi1[it+j+nv/2];
                        s = pr1[m*j] + pi1[m*j];
                        s*= fr1[it+j+nv/2] + fi1[it+j+nv/2];
                        u = p - q;
                        v = s - p - q;

                        fr1[it+j+nv/2] = fr1[it+j] - u;
                        fi1[it+j+nv/2] = fi1[it+j] - v;
                        fr1[it+j] = fr1[it+j] + u;
                        fi1[it+j] = fi1[it+j] + v;
                    }
                }
            }

            // The inverse scales by 1/n. The forward transform scales by 2/n, which for n = 8 is
            // 0.25, so a cosine of amplitude A shows magnitude A at bins other than 0 and n/2.
            if( l != 0 )
            {
                for( i=0; i<n; i++ )
                {
                    fr1[i] = fr1[i] / (1.0*n);
                    fi1[i] = fi1[i] / (1.0*n);
                }
            }
            else
            {
                for( i=0; i<n; i++ )
                {
                    fr1[i] = 2.0*fr1[i] / n;
                    fi1[i] = 2.0*fi1[i] / n;
                }
            }

            // pr and pi receive the twiddle table, not the original input.
            for( i=0; i<n; i++ ) 
            {
                pr[i]=(float)pr1[i];
                pi[i]=(float)pi1[i];
                fr[i]=(float)fr1[i];
                fi[i]=(float)fi1[i];
            }

            // The result is a fixed 100 on every call.
            return 100;
        }
    }
}
