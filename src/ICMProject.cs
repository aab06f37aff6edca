using FendaVia.ICM.Entities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace FendaVia.ICM
{
    /// <summary>
    /// L'objet comportant l'ensemble des données d'un scénaro déterminé.
    /// </summary>
    public class ICMProject
    {
        private static readonly TraceSource TraceSource = Consts.CreateTraceSource();

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="ICMProject"/>.
        /// </summary>
        public ICMProject()
        {
            this.Nodes = new List<Node>();
            this.Links = new List<Link>();
        }

        /// <summary>
        /// Obtient ou définit les nodes du réseaux.
        /// </summary>
        public List<Node> Nodes { get; set; }

        /// <summary>
        /// Obtient ou définit les links du réseau.
        /// </summary>
        public List<Link> Links { get; set; }
        
        /// <summary>
        /// Retourne un objet contenant les nodes et les links du projet ICM.
        /// </summary>
        /// <param name="content">Le contenu d'un projet ICM au format Bytes.</param>
        /// <returns></returns>
        public static ICMProject Read(byte[] content)
        {
            // Splits on CRLF, CR and LF so files with any line ending give the same lines; empty
            // entries are kept and skipped later by the readers.
            return Read(Encoding.UTF8.GetString(content).Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None));
        }

        /// <summary>
        /// Retourne un objet contenant les nodes et les links du projet ICM.
        /// </summary>
        /// <param name="networkFileContent">Le contenu du fichier .dat du projet à mettre à jour.</param>
        /// <returns></returns>
        public static ICMProject Read(string[] networkFileContent)
        {
            // Read is the single entry point that fills Nodes and Links; sections that are absent
            // simply contribute nothing.
            var project = new ICMProject();

            // Get the list of sections in the .dat file.
            var networkSections = networkFileContent.Where(e => e.StartsWith("****", StringComparison.InvariantCultureIgnoreCase)).ToList();

            // Read NODES.
            var nodes = ReadNodes(networkFileContent, networkSections, "**** hw_node");
            // Null entries are dropped in case the item factory returns null for a row it cannot
            // use.
            project.Nodes.AddRange(nodes.Where(e => e != null));
            TraceSource.TraceInformation(string.Format(CultureInfo.CurrentCulture, ICMResources.ReadNodes, project.Nodes.Count()));

            // Read LINKS.
            var conduits = ReadLinks(networkFileContent, networkSections, "**** hw_conduit");
            var flaps = ReadLinks(networkFileContent, networkSections, "**** hw_flap_valve");
            var pumps = ReadLinks(networkFileContent, networkSections, "**** hw_pump");
            var orifices = ReadLinks(networkFileContent, networkSections, "**** hw_orifice");
            var sluices = ReadLinks(networkFileContent, networkSections, "**** hw_sluice");
            var weirs = ReadLinks(networkFileContent, networkSections, "**** hw_weir");

            // Links are appended grouped by section in this fixed order, not in file order, so
            // indexes into Links follow conduits, flaps, pumps, orifices, sluices, weirs.
            project.Links.AddRange(conduits.Where(e => e != null));
            project.Links.AddRange(flaps.Where(e => e != null));
            project.Links.AddRange(pumps.Where(e => e != null));
            project.Links.AddRange(orifices.Where(e => e != null));
            project.Links.AddRange(sluices.Where(e => e != null));
            project.Links.AddRange(weirs.Where(e => e != null));

            TraceSource.TraceInformation(string.Format(CultureInfo.CurrentCulture, ICMResources.ReadLinks, project.Links.Count()));
            return project;
        }

        /// <summary>
        /// Retourne le contenu d'un section du fichier modéle ICM.
        /// </summary>
        /// <param name="networkFileContent">Le contenu du fichier .dat.</param>
        /// <param name="networkSections">La liste des sections.</param>
        /// <param name="sectionName">Le nom de la section à rechercher.</param>
        /// <returns>Le contenu d'une section du fichier .dat sous forme de ligne.</returns>
        public static string[] GetSectionContent(string[] networkFileContent, List<string> networkSections, string sectionName)
        {
            // SingleOrDefault throws if the same section header appears more than once, so
            // duplicate sections fail the read rather than merging.
            var section = networkSections.SingleOrDefault(e => e.Equals(sectionName, StringComparison.InvariantCultureIgnoreCase));
            if (section != null)
            {
                var sectionIndex = networkSections.IndexOf(section);
                // Array.IndexOf finds the first line equal to the header exactly, including case,
                // while the lookup above ignores case; both must match for content to be returned.
                var startContent = Array.IndexOf(networkFileContent, section);
                var stopContent = networkFileContent.Length;

                // Check if there is a next section.
                if (networkSections.Count > sectionIndex + 1)
                {
                    var nextSection = networkSections[sectionIndex + 1];
                    // The section ends at the next header in the list; e.g. header at line 10 and
                    // next at line 25 gives length 15, and the header row itself is excluded
                    // below.
                    stopContent = Array.IndexOf(networkFileContent, nextSection);
                }

                if (startContent >= 0)
                {
                    var length = stopContent - startContent;

                    // Skip the section header.
                    return networkFileContent.Skip(startContent + 1).Take(length - 1).ToArray();
                }
            }

            // A missing section yields an empty array, never null.
            return new string[] { };
        }

        /// <summary>
        /// Retourne une liste de Node à partir d'une section spécifiée dans le fichier .dat
        /// </summary>
        /// <param name="networkFileContent">Le contenu du fichier .dat.</param>
        /// <param name="networkSections">La liste des sections.</param>
        /// <param name="sectionName">Le nom de la section (Manhole, JUNCTIONS, etc.) à regarder.</param>
        /// <returns>La liste des nodes dans une section sur le fichier .dat</returns>
        public static List<Node> ReadNodes(string[] networkFileContent, List<string> networkSections, string sectionName)
        {
            var nodes = new List<Node>();
            var content = GetSectionContent(networkFileContent, networkSections, sectionName);

            // Get header item indexes.
            if (content != null && content.Length > 0)
            {
                // The first line after the section header is the column header row; properties are
                // bound by column name, so column order in the file does not matter.
                var header = content[0];

                // Each registration maps a column name to a node property; GetIndexes resolves
                // their positions from the header row before any data row is parsed.
                var nodeIndexes = ICMConfigurationHelper<Node>.Create()
                    .RegisterHeader(Node.IdHeader, node => node.NameId)
                    .RegisterHeader(Node.XHeader, node => node.CoordinateX)
                    .RegisterHeader(Node.YHeader, node => node.CoordinateY)
                    .RegisterHeader(Node.NodeTypeHeader, node => node.Type)
                    .RegisterHeader(Node.GroundLevelHeader, node => node.GroundLevel)
                    .RegisterHeader(Node.FloodLevelHeader, node => node.FloodLevel)
                    .RegisterHeader(Node.ChamberFloorHeader, node => node.ChamberFloor)
                    .RegisterHeader(Node.ChamberRoofHeader, node => node.ChamberRoof)
                    .GetIndexes(header)
                    .GetHeaders();

                // Skip the section header.
                content = content.Skip(1).ToArray();

                foreach (var line in content)
                {
                    // Blank and whitespace-only lines, including trailing ones from the line
                    // split, are skipped so they never reach the row parser.
                    if (string.IsNullOrEmpty(line) || string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }

                    var node = Entities.Node.CreateNode(line, nodeIndexes);

                    nodes.Add(node);
                }
            }

            return nodes;
        }

        /// <summary>
        /// Retourne une liste de Link à partir d'une section spécifiée dans le fichier .dat
        /// </summary>
        /// <param name="networkFileContent">Le contenu du fichier .dat.</param>
        /// <param name="networkSections">La liste des sections.</param>
        /// <param name="sectionName">Le nom de la section (Manhole, JUNCTIONS, etc.) à regarder.</param>
        /// <returns>La liste des links dans une section sur le fichier .dat</returns>
        public static List<Link> ReadLinks(string[] networkFileContent, List<string> networkSections, string sectionName)
        {
            var links = new List<Link>();
            var content = GetSectionContent(networkFileContent, networkSections, sectionName);

            // Get header item indexes.
            if (content != null && content.Length > 0)
            {
                var header = content[0];

                // Skip the section header.
                content = content.Skip(1).ToArray();

                var helper = ICMConfigurationHelper<Link>.Create();
                // These columns are shared by every link section; type-specific columns are added
                // below according to the section.
                helper
                    .RegisterHeader(Link.LinkSuffixHeader, link => link.LinkSuffix)
                    .RegisterHeader(Link.DownStreamNodeIdHeader, link => link.DownStreamNodeName)
                    .RegisterHeader(Link.UpStreamNodeHeader, link => link.UpStreamNodeName)
                    .RegisterHeader(Link.LinkTypeHeader, link => link.Type);

                // Section names are compared exactly, including case, so a caller passing another
                // casing gets only the common columns.
                switch (sectionName)
                {
                    case "**** hw_conduit":
                        // Registrations target the subtype property, so these columns only fill
                        // values when the created link is of that subtype.
                        helper.RegisterHeader<Conduit, double>(Conduit.ConduitLengthHeader, conduit => conduit.Length);
                        helper.RegisterHeader<Conduit, double>(Conduit.ConduitHeightHeader, conduit => conduit.Height);
                        helper.RegisterHeader<Conduit, double>(Conduit.ConduitUpStreamInvertHeader, conduit => conduit.UpStreamInvertLevel);
                        helper.RegisterHeader<Conduit, double>(Conduit.ConduitDsStreamInvertHeader, conduit => conduit.DsStreamInvertLevel);
                        break;
                    case "**** hw_weir":
                        helper.RegisterHeader<Weir, double>(Weir.WeirCrestHeader, weir => weir.Crest);
                        helper.RegisterHeader<Weir, double>(Weir.WeirMaximumHeader, weir => weir.MaxHeight);
                        helper.RegisterHeader<Weir, double>(Weir.WeirMinimumHeader, weir => weir.MinHeight);
                        helper.RegisterHeader<Weir, double>(Weir.ThresholdValueHeader, weir => weir.ThresholdValue);
                        helper.RegisterHeader<Weir, double>(Weir.RatesChangePositiveHeader, weir => weir.RatesChangePositive);
                        helper.RegisterHeader<Weir, double>(Weir.RatesChangeNegativeHeader, weir => weir.RatesChangeNegative);
                        break;
                    case "**** hw_sluice":
                        helper.RegisterHeader<Sluice, double>(Sluice.MaxOpeningHeader, sluice => sluice.MaxOpening);
                        helper.RegisterHeader<Sluice, double>(Sluice.MinOpeningHeader, sluice => sluice.MinOpening);
                        helper.RegisterHeader<Sluice, double>(Sluice.InvertHeader, sluice => sluice.InvertLevel);
                        helper.RegisterHeader<Sluice, double>(Sluice.InitialValueHeader, sluice => sluice.InitialValue);
                        helper.RegisterHeader<Sluice, double>(Sluice.ThresholdValueHeader, sluice => sluice.ThresholdValue);
                        helper.RegisterHeader<Sluice, double>(Sluice.RatesChangePositiveHeader, sluice => sluice.RatesChangePositive);
                        helper.RegisterHeader<Sluice, double>(Sluice.RatesChangeNegativeHeader, sluice => sluice.RatesChangeNegative);
                        break;
                    case "**** hw_orifice":
                        helper.RegisterHeader<Orifice, double>(Orifice.OrificeDiameterHeader, orifice => orifice.Diameter);
                        helper.RegisterHeader<Orifice, double>(Orifice.OrificeInvertHeader, orifice => orifice.InvertLevel);
                        break;
                    case "**** hw_pump":
                        // Pumps map flow change rates and threshold; "threshold" is also used by
                        // weirs and sluices, each bound to its own subtype property.
                        helper.RegisterHeader<Pump, double>(Pump.RatesChangePositiveHeader, pump => pump.RatesChangePositive);
                        helper.RegisterHeader<Pump, double>(Pump.RatesChangeNegativeHeader, pump => pump.RatesChangeNegative);
                        helper.RegisterHeader<Pump, double>(Pump.ThresholdValueHeader, pump => pump.ThresholdValue);
                        break;
                }

                var linkIndexes = helper
                    .GetIndexes(header)
                    .GetHeaders();

                foreach (var line in content)
                {
                    if (string.IsNullOrEmpty(line) || string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }

                    // Each non-blank row becomes one link using the resolved header indexes; its
                    // Type column decides the concrete link kind.
                    var link = Entities.Link.CreateLink(line, linkIndexes);

                    links.Add(link);
                }
            }

            return links;
        }
    }
}
