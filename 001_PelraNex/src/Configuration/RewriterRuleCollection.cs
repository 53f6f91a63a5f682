/*
 * Keeps RewriterRule objects in a list: Add appends to the inner list, and the indexer casts each
 * stored item back to RewriterRule.
 */
using System;
using System.Collections;
using System.Configuration;

namespace PelraNex.Configuration
{
	[Serializable]
	public class RewriterRuleCollection: CollectionBase
	{
		public virtual void Add(RewriterRule r) {

			InnerList.Add(r);

		}


		

		public RewriterRule this[int index] {

			get { return((RewriterRule) InnerList[index]); }


			set { InnerList[index] = value; }

		}


	}
}
