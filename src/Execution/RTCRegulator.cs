/*
 * Data-contract description of one controlled regulator: its id, type, inputs and dynamic
 * settings. CreateHeaderLine writes the id in quotes, then the initial value, threshold, both
 * rates and a 1 or 0 override flag. It does not write Type, Inputs or DistanceDownStream.
 */
using FendaVia.ICM.Execution.RTC;
using System.Runtime.Serialization;

namespace FendaVia.ICM.Execution
{
    [DataContract]
    public class RTCRegulator
    {
        public RTCRegulator() { }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public RegulatorType Type { get; set; }

        [DataMember]
        public RTCInput[] Inputs { get; set; }

        [DataMember]
        public bool OverrideOtherControl { get; set; }

        [DataMember]
        public double InitialValue { get; set; }

        [DataMember]
        public double ThresholdValue { get; set; }
        [DataMember]
        public double RatesChangePositive { get; set; }
        [DataMember]
        public double RatesChangeNegative { get; set; }
        [DataMember]
        public double DistanceDownStream { get; set; }

        public string CreateHeaderLine()
        {
            // Example: Id W1, initial 0, threshold 0.1, both rates 0.5 and override true give
            // "W1", then 0, 0.1, 0.5 and 0.5 each right-aligned in 8 characters, then 1 in 2
            // characters.
            return string.Format("\"{0}\" {1,8} {2,8} {3,8} {4,8} {5,2}", Id, InitialValue.ToICMString(), ThresholdValue.ToICMString(), RatesChangePositive.ToICMString(), RatesChangeNegative.ToICMString(), OverrideOtherControl ? "1" : "0");
        }
    }
}
