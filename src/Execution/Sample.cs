using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace FendaVia.ICM.Execution
{
  /// <summary>
  /// Time and value pair; the resampling methods order samples by Time themselves, so input order
  /// does not matter.
  /// </summary>
  [DataContract]
	[DebuggerDisplay("Time={Time}, Value={Value}")]
  public class Sample
  {
    /// <summary>
    /// sample data time
    /// </summary>
    [DataMember]
    public DateTime Time { get; set; }

    /// <summary>
    /// sample data vale
    /// </summary>
    [DataMember]
    public double Value { get; set; }
  }
}
