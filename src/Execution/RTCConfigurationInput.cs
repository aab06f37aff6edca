using FendaVia.ICM.Execution.RTC;
using System;
using System.Runtime.Serialization;

namespace FendaVia.ICM.Execution
{
  /// <summary>
  /// Input settings for all "common" RTC's except RTCTimeControlled
  /// </summary>
  [DataContract]
  public class RTCInput
  {
    /// <summary>
    /// Min and Max, Start and End are nullable so an unset bound can be told apart from a zero
    /// value.
    /// </summary>
    [DataMember]
    public string     ObjectId { get; set; }

    [DataMember]
    public RangeType  RangeType { get; set; }

    [DataMember]
    public Sample[]   Samples { get; set; }

    [DataMember]
    public double?     Min { get; set; }

    [DataMember]
    public double?     Max { get; set; }

    [DataMember]
    public DateTime?     Start { get; set; }

    [DataMember]
    public DateTime?     End { get; set; }
  }

  /// <summary>
  /// Input setting of PID both for the RTC control and as a part of a model's derivative control
  /// </summary>
  [DataContract]
  public class RTCPIDInput : RTCInput
  {
    [DataMember]
    public RTCPID PID { get; set; }
  }
}
