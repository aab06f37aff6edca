namespace FendaVia.ICM.Execution.RTC
{
    /// <summary>
    /// A range on the flow of ObjectName, tagged "Q" in the RANGE record.
    /// </summary>
    public class RTCFlowRange : RTCDynamicRange
    {
        private const string RangeType = "Q";

        /// <summary>
        /// The base constructor already sets these same three properties.
        /// </summary>
        public RTCFlowRange(string name, string objectName, double distance, double? minValue, double? maxValue) : base(name, objectName, distance, minValue, maxValue)
        {
            ObjectName = objectName;
            Min = minValue;
            Max = maxValue;
        }

        public override string ToString()
        {
            return this.BuildRangeString(RangeType);
        }
    }
}
