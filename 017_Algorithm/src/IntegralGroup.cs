/*
 * Groups integral algorithms that share one parameter set: the group keeps its own
 * IntergralAlgParam, and each setter writes the value into every member algorithm and also stores
 * it in that set. New groups start from a clone of the static template when one is set. Each new
 * algorithm gets a clone of the group's parameters at creation, so later group changes reach it
 * only through the setters. Parameters are read from XML before the base group loads and written
 * before the base saves, and clones and equality checks carry them too.
 */
using System;
using System.Collections.Generic;
using System.Xml;


namespace Algorithm
{
	public class IntegralGroup : Group
	{
		/// <summary>
		/// Owned by this group; algorithms never share it and receive clones instead.
		/// </summary>
		public IntergralAlgParam m_IntergralAlgParam = null;
		/// <summary>
		/// Optional template shared by all new groups; when null, new groups get default
		/// parameters.
		/// </summary>
		public static IntergralAlgParam m_StaticParam = null;

		public IntegralGroup()
			: base()
		{
			m_GroupName = "Intergral";
			m_GroupType = 1;
			if (m_StaticParam != null)
				m_IntergralAlgParam = m_StaticParam.Clone();
			else
				m_IntergralAlgParam = new IntergralAlgParam();
		}

		public void SetIntegralType( int IntegralType )
		{
			m_IntergralAlgParam.m_nIntergralType = IntegralType;
			int nCount = m_Algorithms.Count;
			for ( int i=0; i<nCount; i++ )
			{
				// Every member must be an IntegralAlgorithm, or this cast throws.
				IntegralAlgorithm alg = (IntegralAlgorithm)m_Algorithms[i];
				alg.SetIntegralType( IntegralType );
			}
		}

		public void SetIsSmooth(bool bSmooth)
		{
			int alg_count = m_Algorithms.Count;
			for ( int i=0; i<alg_count; i++ )
			{
				IntegralAlgorithm alg = (IntegralAlgorithm)m_Algorithms[i];
				alg.SetSmooth( bSmooth );
			}

			m_IntergralAlgParam.m_bSmooth = bSmooth;

			if ( bSmooth )
			{
                bool bFound = false;
				// Starting at 50 means only signals sampled below 50 count: rates 20 and 40 give
				// 20 and a low frequency of 10, while rates all at or above 50 leave the low
				// frequency unchanged.
				float fltFirstFreq = 50;
                for (int i = 0; i < alg_count; i++)
                {
                    DHAlgorithm alg = m_Algorithms[i];
                    for (int j = 0; j < alg.DesSignals.Count; j++)
                    {
                        if (alg.DesSignals[j].GetSampleFreq() < fltFirstFreq)
                        {
                            fltFirstFreq = alg.DesSignals[j].GetSampleFreq();
                            bFound = true;
                        }
                    }
                }

				if ( bFound )
					SetLowFreq( fltFirstFreq/2 );
			}
		}

		public void SetRankCount( int nRankCount )
		{
			int nCount = m_Algorithms.Count;
			for ( int i=0; i<nCount; i++ )
			{
				IntegralAlgorithm alg = (IntegralAlgorithm)m_Algorithms[i];
				alg.SetRankCount( nRankCount );
			}
			m_IntergralAlgParam.m_nRankCount = nRankCount;
		}

		public void SetLowFreq( float fltFreq )
		{
			int nCount = m_Algorithms.Count;
			for ( int i=0; i<nCount; i++ )
			{
				IntegralAlgorithm alg = (IntegralAlgorithm)m_Algorithms[i];
				alg.SetLowFreq( fltFreq );
			}
			m_IntergralAlgParam.m_fltDownFreq = fltFreq;
		}

		public void SetCoief(float fltCoief)
		{
			int nCount = m_Algorithms.Count;
			for ( int i=0; i<nCount; i++ )
			{
				IntegralAlgorithm alg = (IntegralAlgorithm)m_Algorithms[i];
				alg.SetCoief( fltCoief );
			}

			m_IntergralAlgParam.m_fltCoief = fltCoief;
		}
		public override void LoadGroup(XmlNode node, String m_strAnalysisDir, bool bNew, bool bOnLine)
		{
			// Group parameters are read before the base loads, so they are in place when the base
			// loads its contents.
			m_IntergralAlgParam.ReadAlgParamEx(node);

			base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
		}

		public override void SaveGroup(XmlElement node)
		{
			m_IntergralAlgParam.SaveAlgParamEx(node);

			base.SaveGroup(node);
		}

		public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, String strDirectory, bool bNew)
		{
			Group group = null;

			// Relies on base.Clone producing an IntegralGroup; otherwise the cast gives null and
			// the next line fails.
			group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);

			IntegralGroup integralGroup = group as IntegralGroup;

			integralGroup.m_IntergralAlgParam = m_IntergralAlgParam.Clone();

			return integralGroup;
		}

		protected IntegralAlgorithm CreateIntegralAlgorthm()
		{
			IntegralAlgorithm alg = null;
			alg = new IntegralAlgorithm();

			InitialAlgorithm( alg );
			// The algorithm keeps its own copy, so changing it alone leaves the group's parameters
			// untouched.
			alg.m_IntergralAlgParam = m_IntergralAlgParam.Clone();
			AddAlgorithm( alg );
			
			return alg;
		}

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm ret = null;
            switch (t)
            {
                // Only type code 1 is supported; any other code yields null.
                case  1://dynamic
                    ret = CreateIntegralAlgorthm();
                    break;
                default:
                    ret = null;
                    break;
            }
            return ret;
        }

		public override bool IsSameParamGroup(Group group)
		{
			// Parameters are compared only after the base checks agree, and a group of another
			// type is never equal.
			if ( !base.IsSameParamGroup( group ) )
				return false;

			IntegralGroup otherGroup = group as IntegralGroup;
			if ( otherGroup == null )
				return false;
			return otherGroup.m_IntergralAlgParam.IsSameParam( m_IntergralAlgParam );
		}

        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            // A fresh list is returned, so callers can change it without altering
            // SupportSignalType.
            List<int> signlIdList = new List<int>();
            signlIdList.AddRange(IntegralAlgorithm.SupportSignalType);
            return signlIdList;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Supplies CreateIntegralAlgorthm as the factory, so algorithms created here get
            // cloned group parameters and are added to this group.
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, CreateIntegralAlgorthm);
        }
	}

}
