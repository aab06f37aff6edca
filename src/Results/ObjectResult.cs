/*
 * Serializable result series for one object: ObjectResult tags an Id with a result type and
 * gathers ResultLine rows, each holding a date, an integer offset and a value.
 */
using FendaVia.ICM.Results;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FendaVia.ICM.Results
{
	[DataContract]
	public class ObjectResult
	{
		public ObjectResult()
		{
			// Samples starts empty, and the id constructor chains here, so rows can be added
			// without a null check.
			Samples = new List<ResultLine>();
		}

		public ObjectResult(string id, ICMResultType resultType)
			: this()
		{
			Id = id;
			ResultType = resultType;
		}

		[DataMember]
		public string Id { get; set; }

		[DataMember]
		public ICMResultType ResultType { get; set; }

		[DataMember]
		public List<ResultLine> Samples { get; set; }
  }

  [DataContract]
  public class ResultLine
  {
    public ResultLine()
    { }

    /// <summary>
    /// Parameter order is date, offset, value, unlike the property order.
    /// </summary>
    public ResultLine(DateTime date, int offset, double value)
    {
      Value = value;
      DateTime = date;
      Offset = offset;
    }

    [DataMember]
    public double Value { get; set; }

    [DataMember]
    public DateTime DateTime { get; set; }

    [DataMember]
    public int   Offset { get; set; }
  }
}
