/*
 * Serializable request pairing one result type with a list of selection strings, which the
 * constructor starts empty.
 */
using FendaVia.ICM.Results;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FendaVia.ICM.Results
{
	[DataContract]
	public class ResultSelection
	{
		public ResultSelection()
		{
			Selection = new List<string>();
		}

		[DataMember]
		public ICMResultType ResultType { get; set; }

		[DataMember]
		public List<string> Selection { get; set; }

	}
}
