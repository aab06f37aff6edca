/*
 * Shared formatter for flow and level ranges. It builds one RANGE line with the name, type letter,
 * object name and downstream distance, followed by optional minimum and maximum value columns.
 */
using System.Text;

namespace FendaVia.ICM.Execution.RTC
{
    public abstract class RTCDynamicRange : RTCRange
    {
        protected RTCDynamicRange(string name) : base(name)
        {
        }

        protected RTCDynamicRange(string name, string objectName, double distance, double? minValue, double? maxValue) : base(name, distance)
        {
            ObjectName = objectName;
            Min = minValue;
            Max = maxValue;
        }

        public string ObjectName { get; set; }
        public double? Min { get; set; }
        public double? Max { get; set; }

        /// <summary>
        /// If neither bound is set, the line ends after the distance. If only Min is set, one value
        /// column follows. If only Max is set, a blank filler stands in for Min first, so Max keeps
        /// its second-column position.
        /// </summary>
        protected string BuildRangeString(string rangeType)
        {
            var result = new StringBuilder();
            // Example: name R1, letter Q, object L1, distance 0 and Min 1 give the RANGE prefix,
            // then R1 and L1 each padded to 10 characters, then 0, then 1 in a 14-wide column.
            result.Append(string.Format("     RANGE {0,10}     {1} {2,10} {3,7:N1}",
                Name, rangeType, ObjectName, DistanceDownstream.ToICMString()));
            if (!Min.HasValue && !Max.HasValue) return result.ToString();

            if (Min.HasValue) AppendRangeValue(result, Min.Value);
            else result.Append("               ");
            if (Max.HasValue) AppendRangeValue(result, Max.Value);

            return result.ToString();
        }

        private static void AppendRangeValue(StringBuilder builder, double value)
        {
            builder.Append(string.Format(" {0,14:N4}", value.ToICMString()));
        }
    }
    
}
