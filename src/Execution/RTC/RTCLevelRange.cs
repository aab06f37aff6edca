/*
 * A level range that writes its RANGE line with the letter Z, the RangeType member noted as local
 * node level.
 */
namespace FendaVia.ICM.Execution.RTC
{
    public class RTCLevelRange : RTCDynamicRange
    {
        private const string RangeType = "Z";
        
        public RTCLevelRange(string name, string objectName, double distance, double? minValue, double? maxValue) : base(name, objectName, distance, minValue, maxValue)
        {
        }

        public override string ToString()
        {
            return this.BuildRangeString(RangeType);
        }
    }
}
