/*
 * Turns one comma-separated line into a node entity in the same way links are built. The node_type
 * column picks the subclass, then every header with a column index writes its field into the new
 * object. Unlike Link.CreateLink, this method never sets NameId. All node properties have internal
 * setters, so values are filled in only from inside this assembly.
 */
namespace FendaVia.ICM.Entities
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;


    public abstract class Node : ICMObject
    {
        #region headers

        public const string IdHeader = "node_id";

        public const string NodeTypeHeader = "node_type";

        public const string XHeader = "x";

        public const string YHeader = "y";

        public const string GroundLevelHeader = "ground_level";

        public const string FloodLevelHeader = "flood_level";

        public const string ChamberFloorHeader = "chamber_floor";

        public const string ChamberRoofHeader = "chamber_roof";

        #endregion

        #region Propreties

        public NodeType Type { get; internal set; }

        /// <summary>
        /// Unlike the level properties, the coordinates are nullable, so a node can exist with no x
        /// or y value at all.
        /// </summary>
        public double? CoordinateX { get; internal set; }

        public double? CoordinateY { get; internal set; }

        public double GroundLevel { get; internal set; }

        public double FloodLevel { get; internal set; }

        public double ChamberRoof { get; internal set; }

        public double ChamberFloor { get; internal set; }

        #endregion

        #region Factory

        /// <summary>
        /// Returns null when headers has no node_type entry or that entry has no index. It throws
        /// when more than one node_type entry exists, or when an indexed column is missing from the
        /// line.
        /// </summary>
        public static Node CreateNode(string line, HeaderIndex<Node>[] headers)
        {
            Node result = null;
            var values = ConvertLineToString(line);
            var nodeTypeHeader = headers.SingleOrDefault(e => e.Header == NodeTypeHeader);
            if (nodeTypeHeader != null)
            {
                if (nodeTypeHeader.Index.HasValue)
                {
                    var nodeTypeIndex = nodeTypeHeader.Index.Value;
                    var nodeType = TypeParser.ParseNode(values[nodeTypeIndex]);
                    // Each of the four NodeType members has a case here. A new member needs one,
                    // because result is used below without a null check.
                    switch (nodeType)
                    {
                        case NodeType.MANHOLE:
                            result = new Manhole();
                            break;
                        case NodeType.STORAGE:
                            result = new Storage();
                            break;
                        case NodeType.OUTFALL:
                            result = new Outfall();
                            break;
                        case NodeType.POND:
                            result = new Pond();
                            break;
                    }

                    // The node_type header is processed again along with the others, in header
                    // array order.
                    foreach (var headerIndex in headers.Where(e => e.Index.HasValue))
                        headerIndex.Process(result, values[headerIndex.Index.Value]);
                }

            }

            return result;
        }

        /// <summary>
        /// Protected, so Node objects come only from subclass constructors.
        /// </summary>
        protected Node() { }
        #endregion
    }
}
