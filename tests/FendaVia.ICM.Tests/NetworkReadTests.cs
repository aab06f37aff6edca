/*
 * Exercises ICMProject.Read on the text export, given either as bytes or as lines. Each table
 * begins with a "**** <table>" line followed by a header line, and row fields are matched to
 * header column names, so extra columns and column order do not matter. Nodes become subclasses
 * chosen by node_type. Links become subclasses chosen by their section and link_type, and each
 * link is named us_node_id, a dot, then link_suffix.
 */
using FendaVia.ICM.Entities;
using System;
using System.Linq;
using System.Text;
using Xunit;

namespace FendaVia.ICM.Tests
{
    public class NetworkReadTests
    {
        /// <summary>
        /// These are the shared leading columns; tests append the columns specific to each link
        /// table.
        /// </summary>
        private const string NodeHeader = "node_id,x,y,node_type,ground_level,flood_level,chamber_floor,chamber_roof";
        private const string LinkHeader = "us_node_id,link_suffix,ds_node_id,link_type";

        [Fact]
        public void Read_BytesOfNodeAndConduitSections_GivesTypedNodesAndLinks()
        {
            // CRLF separators and a trailing empty line are used, encoded as UTF-8 bytes for the
            // byte overload.
            var text = string.Join("\r\n",
                "**** hw_node",
                NodeHeader,
                "MH1,10.5,20.25,Manhole,52,52.5,48,51.5",
                "OUT1,11,21,Outfall,49,49.5,43,48.5",
                "**** hw_conduit",
                LinkHeader + ",conduit_length,conduit_height,us_invert,ds_invert",
                "MH1,1,OUT1,Cond,50,0.6,48,47.2",
                "");

            var project = ICMProject.Read(Encoding.UTF8.GetBytes(text));

            // Nodes come back in file order, with every manhole column mapped to its own property.
            Assert.Collection(project.Nodes,
                node =>
                {
                    var manhole = Assert.IsType<Manhole>(node);
                    Assert.Equal("MH1", manhole.NameId);
                    Assert.Equal(NodeType.MANHOLE, manhole.Type);
                    Assert.Equal(10.5, manhole.CoordinateX);
                    Assert.Equal(20.25, manhole.CoordinateY);
                    Assert.Equal(52, manhole.GroundLevel);
                    Assert.Equal(52.5, manhole.FloodLevel);
                    Assert.Equal(48, manhole.ChamberFloor);
                    Assert.Equal(51.5, manhole.ChamberRoof);
                },
                node => Assert.IsType<Outfall>(node));
            var conduit = Assert.IsType<Conduit>(Assert.Single(project.Links));
            // "MH1" plus link_suffix "1" gives the name "MH1.1".
            Assert.Equal("MH1.1", conduit.NameId);
            Assert.Equal("MH1", conduit.UpStreamNodeName);
            Assert.Equal("OUT1", conduit.DownStreamNodeName);
            Assert.Equal(LinkType.COND, conduit.Type);
            Assert.Equal(50, conduit.Length);
            Assert.Equal(0.6, conduit.Height);
            Assert.Equal(48, conduit.UpStreamInvertLevel);
            Assert.Equal(47.2, conduit.DsStreamInvertLevel);
        }

        [Fact]
        public void Read_QuotedCommaBlankLinesAndMissingSections()
        {
            // Blank and whitespace-only lines are skipped. Quoted fields may contain commas, and
            // the quotes are removed ("PD1, west"). The unknown notes and remarks columns are
            // ignored. With no link section, Links is empty rather than null.
            var project = ICMProject.Read(new[]
            {
                "**** hw_node",
                "node_id,notes,node_type,ground_level,remarks",
                "",
                "ST1,\"north, upper\",Storage,50,none",
                "   ",
                "\"PD1, west\",plain,Pond,51,\"dry, kept\"",
            });

            Assert.Collection(project.Nodes,
                node => { Assert.IsType<Storage>(node); Assert.Equal(50, node.GroundLevel); },
                node => { Assert.IsType<Pond>(node); Assert.Equal("PD1, west", node.NameId); Assert.Equal(51, node.GroundLevel); });
            Assert.Empty(project.Links);
        }

        [Fact]
        public void Read_UnknownLinkType_Throws()
        {
            // "PIPE" is not a known link_type, so the whole read fails with NotSupportedException
            // instead of skipping the row.
            var network = new[] { "**** hw_conduit", LinkHeader, "MH1,1,OUT1,PIPE" };

            var ex = Assert.Throws<NotSupportedException>(() => ICMProject.Read(network));

            Assert.Equal("Object type id not supported....", ex.Message);
        }

        [Fact]
        public void Read_EachLinkSection_FillsItsOwnSubclassColumns()
        {
            // One link per table, in the order Cond, Flap, VSPPMP, Orific, VSGate and VCWeir,
            // mapping to Conduit, FlapValve, Pump, Orifice, Sluice and Weir. Links keep section
            // order.
            var project = ICMProject.Read(new[]
            {
                "**** hw_conduit",
                LinkHeader + ",conduit_length",
                "A,1,B,Cond,12.5",
                "**** hw_flap_valve",
                LinkHeader,
                "A,2,B,Flap",
                "**** hw_pump",
                LinkHeader + ",positive_change_in_flow,negative_change_in_flow,threshold",
                "A,3,B,VSPPMP,0.1,0.2,0.3",
                "**** hw_orifice",
                LinkHeader + ",diameter,invert",
                "A,4,B,Orific,0.4,10",
                "**** hw_sluice",
                LinkHeader + ",maximum_opening,minimum_opening,invert,opening,threshold,positive_speed,negative_speed",
                "A,5,B,VSGate,2,0.5,9,1,0.01,0.02,0.03",
                "**** hw_weir",
                LinkHeader + ",crest,maximum_crest,minimum_crest,threshold,positive_speed,negative_speed",
                "A,6,B,VCWeir,3,4,2,0.05,0.06,0.07",
            });

            Assert.Equal(new[] { "A.1", "A.2", "A.3", "A.4", "A.5", "A.6" }, project.Links.Select(e => e.NameId));
            Assert.Equal(12.5, Assert.IsType<Conduit>(project.Links[0]).Length);
            Assert.IsType<FlapValve>(project.Links[1]);

            var pump = Assert.IsType<Pump>(project.Links[2]);
            // The columns positive_change_in_flow, negative_change_in_flow and threshold fill
            // RatesChangePositive, RatesChangeNegative and ThresholdValue.
            Assert.Equal(new[] { 0.1, 0.2, 0.3 }, new[] { pump.RatesChangePositive, pump.RatesChangeNegative, pump.ThresholdValue });

            var orifice = Assert.IsType<Orifice>(project.Links[3]);
            Assert.Equal(new[] { 0.4, 10 }, new[] { orifice.Diameter, orifice.InvertLevel });

            var sluice = Assert.IsType<Sluice>(project.Links[4]);
            Assert.Equal(LinkType.VSGATE, sluice.Type);
            // The sluice "opening" column goes to InitialValue, and the two speeds become the
            // change rates.
            Assert.Equal(new[] { 2, 0.5, 9, 1, 0.01, 0.02, 0.03 },
                new[] { sluice.MaxOpening, sluice.MinOpening, sluice.InvertLevel, sluice.InitialValue, sluice.ThresholdValue, sluice.RatesChangePositive, sluice.RatesChangeNegative });

            var weir = Assert.IsType<Weir>(project.Links[5]);
            // For a weir, maximum_crest fills MaxHeight and minimum_crest fills MinHeight.
            Assert.Equal(new[] { 3, 4, 2, 0.05, 0.06, 0.07 },
                new[] { weir.Crest, weir.MaxHeight, weir.MinHeight, weir.ThresholdValue, weir.RatesChangePositive, weir.RatesChangeNegative });
        }
    }
}
