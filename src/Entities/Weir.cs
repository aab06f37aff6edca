/*
 * Weir is the Link subtype built for the seven weir link types. It holds a crest level, lower and
 * upper crest limits and the IControlableLink threshold and rate settings.
 */
namespace FendaVia.ICM.Entities
{
    public class Weir : Link, IControlableLink
    {
        public const string WeirCrestHeader = "crest";

        public const string WeirMinimumHeader = "minimum_crest";

        public const string WeirMaximumHeader = "maximum_crest";

        public const string ThresholdValueHeader = "threshold";

        public const string RatesChangePositiveHeader = "positive_speed";

        public const string RatesChangeNegativeHeader = "negative_speed";

        public Weir(LinkType linkType)
        {
            Type = linkType;
        }


        public double ThresholdValue { get; set; }
        public double RatesChangePositive { get; set; }
        public double RatesChangeNegative { get; set; }
        /// <summary>
        /// The header constants speak of minimum and maximum crest, while these properties are
        /// named MinHeight and MaxHeight.
        /// </summary>
        public double MinHeight { get; set; }
        public double MaxHeight { get; set; }
        public double Crest { get; set; }

    }
}
