/*
 * Tests RTCInputHelper. Regulators carrying sampled inputs are aggregated over one hour from 13:00
 * at a 15-minute step, written by WriteRTCFile as Input/run.rtc inside a run folder, and the file
 * lines are compared. The fixture builds a temporary folder with run/Input and rtc/model. When
 * rtc/model/net.rtc exists, it is used as the base and merged instead of a new file being started.
 */
using FendaVia.ICM.Execution;
using FendaVia.ICM.Execution.RTC;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace FendaVia.ICM.Tests
{
    public class RTCTests : IDisposable
    {
        private static readonly DateTime Start = new DateTime(2024, 2, 1, 13, 0, 0);
        private static readonly TimeSpan Step = TimeSpan.FromMinutes(15);
        private readonly string folder = Directory.CreateTempSubdirectory("icm-rtc-").FullName;
        private readonly string runDirectory;
        private readonly string rtcDirectory;

        public RTCTests()
        {
            this.runDirectory = Path.Combine(this.folder, "run");
            this.rtcDirectory = Path.Combine(this.folder, "rtc");
            Directory.CreateDirectory(Path.Combine(this.runDirectory, ICMRunFiles.InputFilesDirectory));
            Directory.CreateDirectory(Path.Combine(this.rtcDirectory, "model"));
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        private static RTCRegulator Regulator(string id, RTCInput input)
        {
            // Every regulator built here has the same header values, so the written header line
            // shows threshold 0.001 and both rates 0.05.
            return new RTCRegulator { Id = id, Type = RegulatorType.PUMP, ThresholdValue = 0.001, RatesChangePositive = 0.05, RatesChangeNegative = 0.05, OverrideOtherControl = true, Inputs = new[] { input } };
        }

        private static Sample[] Samples(params double[] values)
        {
            // Sample i falls at Start + 15·i minutes, which lines each value up with one
            // aggregation step.
            return values.Select((value, i) => new Sample { Time = Start.AddMinutes(15 * i), Value = value }).ToArray();
        }

        private string[] WriteAndRead(params RTCRegulator[] regulators)
        {
            // The window runs from 13:00 to 14:00 inclusive at 15 minutes.
            var aggregated = RTCInputHelper.AggregateSamples(regulators, Start, Start.AddHours(1), Step);
            RTCInputHelper.WriteRTCFile("net", this.runDirectory, this.rtcDirectory, aggregated);
            return File.ReadAllLines(Path.Combine(this.runDirectory, ICMRunFiles.InputFilesDirectory, ICMRunFiles.RTCFile));
        }

        [Fact]
        public void WriteRTCFile_WithoutBaseFile_WritesNewFileWithChangedStepsOnly()
        {
            // Samples 0, 0, 0.3, 0.3, 0 at 13:00 through 14:00 merge by equal neighbours. T0 holds
            // 0 from 13:00 to 13:30, T1 holds 0.3 from 13:30 to 14:00, and T2 holds 0 from 14:00
            // with no end. Each range gets a POS rule with its value. With no base file, the
            // output gets a version line, a comment line, the header and TERMINATOR.
            var lines = this.WriteAndRead(Regulator("P1.1", new RTCInput { ObjectId = "P1.1", RangeType = RangeType.T, Samples = Samples(0, 0, 0.3, 0.3, 0) }));

            Assert.Equal(new[]
            {
                "!Version=1,type=RTC,encoding=UTF8",
                "   COMMENT Add dynamic rules by script",
                "\"P1.1\"        0    0.001     0.05     0.05  1",
                "     RANGE         T0     T                0.0 01022024130000 01022024133000",
                "     RANGE         T1     T                0.0 01022024133000 01022024140000",
                "     RANGE         T2     T                0.0 01022024140000 ",
                "      RULE         T0   POS        0",
                "      RULE         T1   POS      0.3",
                "      RULE         T2   POS        0",
                "TERMINATOR",
            }, lines);
        }

        [Fact]
        public void WriteRTCFile_WithBaseFile_InsertsBeforeNextSectionAndAppendsNewRegulator()
        {
            // The base file already holds P1.1, the look-alike P1.10 and W1.1, each with an old
            // header line.
            File.WriteAllLines(Path.Combine(this.rtcDirectory, "model", "net.rtc"), new[]
            {
                "!Version=1,type=RTC,encoding=UTF8",
                "\"P1.1\"        0        0        0        0  0",
                "      RULE       OLD1   POS        1",
                "\"P1.10\"        0        0        0        0  0",
                "\"W1.1\"        0        0        0        0  0",
                "      RULE       OLD2   POS        2",
                "TERMINATOR",
            });

            // The new P1.1 ranges are inserted after the existing P1.1 block, just before the
            // quoted "P1.10" line. This shows matching is done on the whole quoted ID, and the old
            // header is kept unchanged. G9.1 is not in the base, so it is appended with its own
            // header before TERMINATOR. A single sample gives one open-ended range.
            var lines = this.WriteAndRead(
                Regulator("P1.1", new RTCInput { ObjectId = "P1.1", Samples = Samples(0.5) }),
                Regulator("G9.1", new RTCInput { ObjectId = "G9.1", Samples = Samples(1) }));

            Assert.Equal(new[]
            {
                "!Version=1,type=RTC,encoding=UTF8",
                "\"P1.1\"        0        0        0        0  0",
                "      RULE       OLD1   POS        1",
                "   COMMENT Add dynamic rules by script",
                "     RANGE         T0     T                0.0 01022024130000 ",
                "      RULE         T0   POS      0.5",
                "\"P1.10\"        0        0        0        0  0",
                "\"W1.1\"        0        0        0        0  0",
                "      RULE       OLD2   POS        2",
                "   COMMENT Add dynamic rules by script",
                "\"G9.1\"        0    0.001     0.05     0.05  1",
                "     RANGE         T0     T                0.0 01022024130000 ",
                "      RULE         T0   POS        1",
                "TERMINATOR",
            }, lines);
        }

        [Fact]
        public void WriteRTCFile_PIDInput_WritesRangeControllerAndCtrlRules()
        {
            // A PID input on a Z range adds a RANGE line with the object ID and the min and max,
            // plus a CONTROLLER line that names that range and the PID parameters. The time rule
            // then becomes CTRL, with the setpoint 1.8 and the controller name.
            var pid = new RTCPIDInput
            {
                ObjectId = "MH1",
                RangeType = RangeType.Z,
                Min = 1,
                Max = 2.5,
                Samples = Samples(1.8),
                PID = new RTCPID { MeasurementInterval = 60, FilterCoefficient = 0.5, Proportional = 1.2, Integral = 0.1, Differential = 0 },
            };

            var lines = this.WriteAndRead(Regulator("P1.1", pid));

            Assert.Equal(new[]
            {
                "     RANGE    RangeZ0     Z        MH1       0              1            2.5",
                "CONTROLLER      CTRL0   PID    RangeZ0    60      0.5      1.2      0.1        0",
                "     RANGE         T0     T                0.0 01022024130000 ",
                "      RULE         T0  CTRL      1.8      CTRL0",
            }, lines.Skip(3).Take(4));
        }

        [Fact]
        public void WriteRegulatorContent_PIDInputOnOtherRangeType_Throws()
        {
            // A PID input is only written for a Z range, so range Y throws even with empty base
            // lines.
            var pid = new RTCPIDInput { ObjectId = "MH1", RangeType = RangeType.Y, Samples = Samples(1) };

            var ex = Assert.Throws<NotSupportedException>(() => RTCInputHelper.WriteRegulatorContent(new string[0], new[] { Regulator("P1.1", pid) }));

            Assert.Equal("Range Type Not Supported", ex.Message);
        }

        [Fact]
        public void SetDatesToLocale_ConvertsSamplesStartAndEnd()
        {
            // Comparing against ToLocalTime keeps the test independent of the machine's time zone.
            // SetDatesToLocale must convert the sample times and the input's Start and End, and
            // mark them Local.
            var utc = new DateTime(2024, 7, 1, 12, 0, 0, DateTimeKind.Utc);
            var input = new RTCInput { Samples = new[] { new Sample { Time = utc } }, Start = utc.AddHours(-1), End = utc.AddHours(1) };

            Regulator("P1.1", input).SetDatesToLocale();

            Assert.Equal(new[] { utc.ToLocalTime(), utc.AddHours(-1).ToLocalTime(), utc.AddHours(1).ToLocalTime() },
                new[] { input.Samples[0].Time, input.Start.Value, input.End.Value });
            Assert.All(new[] { input.Samples[0].Time, input.Start.Value, input.End.Value }, e => Assert.Equal(DateTimeKind.Local, e.Kind));
        }
    }
}
