/*
 * Conduit is the Link subtype created for COND rows. It stores length, height and both invert
 * levels as doubles, and the string constants hold column header texts such as conduit_length.
 */
namespace FendaVia.ICM.Entities
{
    public class Conduit : Link
    {
        public const string ConduitLengthHeader = "conduit_length";
        public const string ConduitHeightHeader = "conduit_height";
        public const string ConduitUpStreamInvertHeader = "us_invert";
        public const string ConduitDsStreamInvertHeader = "ds_invert";

        /// <summary>
        /// The link type is passed in rather than fixed, but Link.CreateLink only ever passes COND
        /// here.
        /// </summary>
        public Conduit(LinkType linkType)
        {
            Type = linkType;
        }

        public double Length { get; set; }
        public double Height { get; set; }
        public double UpStreamInvertLevel { get; set; }
        public double DsStreamInvertLevel { get; set; }
    }
}
