/*
 * Keeps JobNode objects in a serializable list built on CollectionBase; Add and the indexer write
 * to the untyped inner list, and reads cast back to JobNode.
 */
using System;


namespace PelraNex.Configuration
{
	/// <summary>
	/// Summary description for JobNodes.
	/// </summary>
	[Serializable]
	public class JobNodeCollection : System.Collections.CollectionBase
	{
        public virtual void Add(JobNode j)
        {
            this.InnerList.Add(j);
        }

		#region IList Member


        public JobNode this[int index]
        {
            get { return (JobNode)InnerList[index]; }
            set { InnerList[index] = value; }
        }

		#endregion

	}


}
