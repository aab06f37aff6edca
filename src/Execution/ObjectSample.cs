/*
 * Serializable record pairing an Id and an InputType code with an array of time-value samples.
 */
using System.Runtime.Serialization;

namespace FendaVia.ICM.Execution
{
  [DataContract]
  public class ObjectSample
  {
    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public InputType CodeIW { get; set; }

    [DataMember]
    public Sample[] Samples { get; set; }
  }
}
