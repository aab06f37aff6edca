/*
 * A flow range that writes its RANGE line with the letter Q through the shared RTCDynamicRange
 * formatter.
 */
namespace FendaVia.ICM.Execution.RTC
{
    public class RTCFlowRange : RTCDynamicRange
    {
        private const string RangeType = "Q";

        public RTCFlowRange(string name, string objectName, double distance, double? minValue, double? maxValue) : base(name, objectName, distance, minValue, maxValue)
        {
        }

        public override string ToString()
        {
            return this.BuildRangeString(RangeType);
        }
    }
}
