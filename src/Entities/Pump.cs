/*
 * Pump is the Link subtype built for the five pump link types. Its threshold header matches Sluice
 * and Weir, but its rate-of-change headers use different column texts from theirs.
 */
namespace FendaVia.ICM.Entities
{
    public class Pump : Link, IControlableLink
    {
        public const string ThresholdValueHeader = "threshold";
        public const string RatesChangePositiveHeader = "positive_change_in_flow";
        public const string RatesChangeNegativeHeader = "negative_change_in_flow";

        public Pump(LinkType linkType)
        {
            Type = linkType;
        }

        public double ThresholdValue { get; set; }
        public double RatesChangePositive { get; set; }
        public double RatesChangeNegative { get; set; }
    }
}
