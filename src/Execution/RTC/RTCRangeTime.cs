/*
 * A time range that writes a RANGE line with type T, a fixed 0.0 distance, and start and end
 * stamps in the ddMMyyyyHHmmss form.
 */
using System;

namespace FendaVia.ICM.Execution.RTC
{
    public class RTCRangeTime : RTCRange
    {
        public RTCRangeTime(string name, DateTime startTime) : base(name)
        {
            StartTime = startTime;
        }

        public RTCRangeTime(string name, DateTime startTime, DateTime endTime) : this(name, startTime)
        {
            EndTime = endTime;
        }

        public DateTime StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        public override string ToString()
        {
            // When EndTime is null, its format item renders as empty, so the line ends with the
            // start stamp followed by a space.
            return string.Format("     RANGE {0,10} {1,5}                0.0 {2:ddMMyyyyHHmmss} {3:ddMMyyyyHHmmss}", Name, RangeType.T, StartTime, EndTime);
        }
    }
}
