/*
 * Sluice is the Link subtype built for SLUICE, VSGATE, RSGATE and VRGATE rows. It holds the
 * maximum and minimum opening, the invert level and the initial opening, together with the
 * IControlableLink threshold and rate settings.
 */
namespace FendaVia.ICM.Entities
{
    public class Sluice : Link, IControlableLink
    {
        public const string MaxOpeningHeader = "maximum_opening";
        public const string MinOpeningHeader = "minimum_opening";
        /// <summary>
        /// This is the same header text as Orifice.OrificeInvertHeader.
        /// </summary>
        public const string InvertHeader = "invert";
        /// <summary>
        /// This header text is opening, while the matching property is named InitialValue.
        /// </summary>
        public const string InitialValueHeader = "opening";
        public const string ThresholdValueHeader = "threshold";
        public const string RatesChangePositiveHeader = "positive_speed";
        public const string RatesChangeNegativeHeader = "negative_speed";

        public Sluice(LinkType linkType)
        {
            Type = linkType;
        }

        public double ThresholdValue { get; set; }
        public double RatesChangePositive { get; set; }
        public double RatesChangeNegative { get; set; }
        public double MaxOpening { get; set; }
        public double MinOpening { get; set; }
        public double InvertLevel { get; set; }
        public double InitialValue { get; set; }
    }
}
