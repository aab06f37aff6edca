/*
 * Defines the RTC controller and PID parameter records. RTCController writes itself as one
 * fixed-width CONTROLLER line. The ToICMString extensions format numbers with a dot as the decimal
 * separator whatever the current culture is, and every RTC writer in this namespace relies on
 * them. RTCPID carries the same tuning values as a controller but without a name or sensor.
 */
using System.Globalization;
using System.Runtime.Serialization;

namespace FendaVia.ICM.Execution.RTC
{
    public class RTCController
    {
        public RTCController()
        {
        }

        public string Name { get; set; }
        public string Sensor { get; set; }
        public int MeasurementInterval { get; set; }
        public double FilterCoefficient { get; set; }
        public double Proportional { get; set; }
        public double Integral { get; set; }
        public double Differential { get; set; }

        public override string ToString()
        {
            // Each alignment is only a minimum width, so a longer value pushes later columns right
            // rather than being cut. For example, Name C1 with interval 60 writes C1 right-aligned
            // in 10 characters, and the interval is right-aligned in 5 characters.
            return string.Format("CONTROLLER {0,10}   PID {1,10} {2,5} {3,8} {4,8} {5,8} {6,8}", Name, Sensor, MeasurementInterval.ToICMString(), FilterCoefficient.ToICMString(), Proportional.ToICMString(), Integral.ToICMString(), Differential.ToICMString());
        }
    }

    public static class RTCExtensions
    {
        public static string ToICMString(this double input)
        {
            // A freshly created NumberFormatInfo starts from culture-independent settings, so
            // 1234.5 prints as 1234.5 even under a culture that uses a comma.
            var nfi = new NumberFormatInfo {NumberDecimalSeparator = "."};
            return input.ToString(nfi);
        }

        public static string ToICMString(this int input)
        {
            var nfi = new NumberFormatInfo {NumberDecimalSeparator = "."};
            // For integers no decimal separator appears, but using the same fresh settings keeps
            // the negative sign independent of culture.
            return input.ToString(nfi);
        }
    }

    public class RTCPID
    {
        public RTCPID()
        {
        }

        [DataMember]
        public double FilterCoefficient { get; set; }
        [DataMember]
        public int MeasurementInterval { get; set; }
        [DataMember]
        public double Proportional { get; set; }
        [DataMember]
        public double Integral { get; set; }
        [DataMember]
        public double Differential { get; set; }
    }
}
