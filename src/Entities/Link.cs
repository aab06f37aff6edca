/*
 * Turns one comma-separated line into a link entity. The line is split into fields, and the
 * link_type column selects the subclass to create. Each header that has a column index then writes
 * its field into the new object, and the name is composed afterwards from the upstream node name
 * and the link suffix. Orifice is also declared here as a Link subtype.
 */
using System;
using System.Linq;

namespace FendaVia.ICM.Entities
{
    /// <summary>
    /// The node names and suffix have internal setters, so only code inside this assembly can fill
    /// them in.
    /// </summary>
    public abstract class Link : ICMObject
    {
        public const string DownStreamNodeIdHeader = "ds_node_id";
        public const string UpStreamNodeHeader = "us_node_id";
        public const string LinkTypeHeader = "link_type";
        public const string LinkSuffixHeader = "link_suffix";

        public Link()
        {
        }

        public string UpStreamNodeName { get; internal set; }
        public string DownStreamNodeName { get; internal set; }
        public string LinkSuffix { get; internal set; }
        /// <summary>
        /// Each subclass constructor sets this from the type code it receives.
        /// </summary>
        public LinkType Type { get; set; }

        #region Factory

        /// <summary>
        /// Returns null when headers has no link_type entry or that entry has no index.
        /// SingleOrDefault throws if headers holds more than one link_type entry. Every indexed
        /// column must exist in the split line, or the lookup of its value throws.
        /// </summary>
        public static Link CreateLink(string line, HeaderIndex<Link>[] headers)
        {
            Link result = null;
            var values = ConvertLineToString(line);
            var linkTypeHeader = headers.SingleOrDefault(e => e.Header == LinkTypeHeader);
            if (linkTypeHeader != null)
            {
                if (linkTypeHeader.Index.HasValue)
                {
                    var linkTypeIndex = linkTypeHeader.Index.Value;
                    var linkType = TypeParser.ParseLink(values[linkTypeIndex]);
                    // All twenty LinkType members have a case here. Any new member needs one too,
                    // because result is used below without a null check.
                    switch (linkType)
                    {
                        case LinkType.COND:
                            result = new Conduit(linkType);
                            break;
                        case LinkType.FIXPMP:
                        case LinkType.VSPPMP:
                        case LinkType.ROTPMP:
                        case LinkType.VFDPMP:
                        case LinkType.SCRPMP:
                            result = new Pump(linkType);
                            break;
                        case LinkType.FLAP:
                            result = new FlapValve(linkType);
                            break;
                        case LinkType.ORIFIC:
                        case LinkType.VLDORF:
                            result = new Orifice(linkType);
                            break;
                        case LinkType.SLUICE:
                        case LinkType.VSGATE:
                        case LinkType.RSGATE:
                        case LinkType.VRGATE:
                            result = new Sluice(linkType);
                            break;
                        case LinkType.WEIR:
                        case LinkType.VCWEIR:
                        case LinkType.VWWEIR:
                        case LinkType.COWEIR:
                        case LinkType.VNWEIR:
                        case LinkType.TRWEIR:
                        case LinkType.BRWEIR:
                            result = new Weir(linkType);
                            break;
                    }

                    // This runs only after the subclass exists, so header processing can reach
                    // subclass properties. It walks the headers in array order and includes
                    // link_type itself. For example, with link_type at index 0 and us_node_id at
                    // index 1, the line COND,N1 yields a Conduit, and then both headers are
                    // processed.
                    foreach (var headerIndex in headers.Where(e => e.Index.HasValue))
                        headerIndex.Process(result, values[headerIndex.Index.Value]);

                    // The name is built after the loop so that it uses the values the loop set.
                    // For example, upstream node N1 and suffix 2 give N1.2. A suffix that was
                    // never set interpolates as empty and gives N1. instead.
                    result.NameId = $"{result.UpStreamNodeName}.{result.LinkSuffix}";
                }
            }

            return result;
        }

        #endregion
    }


    /// <summary>
    /// Orifice is the Link subtype built for ORIFIC and VLDORF rows.
    /// </summary>
    public class Orifice : Link
    {
        public const string OrificeDiameterHeader = "diameter";
        /// <summary>
        /// This is the same header text as Sluice.InvertHeader.
        /// </summary>
        public const string OrificeInvertHeader = "invert";

        public Orifice(LinkType linkType)
        {
            Type = linkType;
        }

        public double Diameter { get; set; }
        public double InvertLevel { get; set; }

    }
}
