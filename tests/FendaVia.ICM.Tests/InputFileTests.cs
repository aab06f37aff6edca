/*
 * Checks InputFileHelper end to end. Each test turns ObjectSample series into InputData with
 * InitializeInputData over a window, writes it with WriteInputFiles into a fresh temporary run
 * folder, and compares the exact text of the resulting file. The constructor creates the Input
 * folder the helper writes into, and Dispose removes the whole temporary folder. Where numbers are
 * compared, the current culture is set to invariant so that decimals are written with a point.
 */
using FendaVia.ICM.Execution;
using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace FendaVia.ICM.Tests
{
    public class InputFileTests : IDisposable
    {
        /// <summary>
        /// The header writes this start in ddMMyyyyHHmmss form and the step in seconds ("300").
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 2, 1, 13, 5, 0);
        private static readonly TimeSpan Step = TimeSpan.FromSeconds(300);
        private readonly string runDirectory = Directory.CreateTempSubdirectory("icm-input-").FullName;

        public InputFileTests()
        {
            Directory.CreateDirectory(Path.Combine(this.runDirectory, ICMRunFiles.InputFilesDirectory));
        }

        public void Dispose()
        {
            Directory.Delete(this.runDirectory, true);
        }

        /// <summary>
        /// A newline follows every line, including END, matching how the files are written.
        /// </summary>
        private static string Lines(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        private string ReadInput(string fileName)
        {
            return File.ReadAllText(Path.Combine(this.runDirectory, ICMRunFiles.InputFilesDirectory, fileName));
        }

        [Fact]
        public void WriteInputFiles_Inflow_SumsSameIdAndWritesFixedWidthValues()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var inputs = new[]
            {
                new ObjectSample { Id = "N1", CodeIW = InputType.QIN, Samples = new[] { new Sample { Time = Start, Value = 1.5 } } },
                new ObjectSample { Id = "N2", CodeIW = InputType.QIN, Samples = new[] { new Sample { Time = Start, Value = 1234.5 } } },
                new ObjectSample { Id = "N1", CodeIW = InputType.QIN, Samples = new[] { new Sample { Time = Start.AddMinutes(5), Value = 2 } } },
            };

            // A window from Start to Start+10 min at a 5-minute step gives three rows, because the
            // end is included. The two N1 entries merge, so the header counts 2 series, listed as
            // N1 then N2. Values are fixed-width: 1.5 becomes "1.500000" and 1234.5 becomes
            // "1234.500". N1 reads 1.5 in the first row and 1.5+2 = 3.5 from 13:10 on, and the 3.5
            // is held into the third row.
            var input = InputFileHelper.InitializeInputData(inputs, InputType.QIN, Start, Step, Start.AddMinutes(10));
            InputFileHelper.WriteInputFiles(this.runDirectory, input);

            Assert.Equal(Lines(
                "    1",
                "    1 01022024130500  300   2    0",
                "            N1",
                "            N2",
                "1.5000001234.500",
                "3.5000001234.500",
                "3.5000001234.500",
                "END"), this.ReadInput(ICMRunFiles.InflowFile));
        }

        [Fact]
        public void WriteInputFiles_Rain_WritesHourlyRate()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var inputs = new[]
            {
                new ObjectSample
                {
                    Id = "R1",
                    CodeIW = InputType.RED,
                    Samples = new[] { new Sample { Time = Start, Value = 0.5 }, new Sample { Time = Start.AddMinutes(7), Value = 0.25 } }
                },
            };

            // Rain is written as an hourly rate. 0.5 in a 300 s step gives 0.5×3600/300 = 6. The
            // 0.25 at 13:12 falls into the 13:10 step and gives 3. The last step has no sample, so
            // it writes 0.
            var input = InputFileHelper.InitializeInputData(inputs, InputType.RED, Start, Step, Start.AddMinutes(10));
            InputFileHelper.WriteInputFiles(this.runDirectory, input);

            Assert.Equal(Lines(
                "!Version=2,type=RED,encoding=UTF8",
                "    1",
                "    1 01022024130500  300    1",
                "",
                "R1",
                "",
                "6.000000",
                "3.000000",
                "0.000000",
                "END"), this.ReadInput(ICMRunFiles.RainFile));
        }

        [Fact]
        public void WriteInputFiles_Level_WritesLevelFile()
        {
            var inputs = new[] { new ObjectSample { Id = "N1", CodeIW = InputType.LEV, Samples = new[] { new Sample { Time = Start, Value = 3 } } } };

            // Start equals end, so the window is a single row. Only the level file appears, which
            // shows that WriteInputFiles writes just the file for the data's type.
            InputFileHelper.WriteInputFiles(this.runDirectory, InputFileHelper.InitializeInputData(inputs, InputType.LEV, Start, Step, Start));

            Assert.Equal(new[] { Path.Combine(this.runDirectory, ICMRunFiles.InputFilesDirectory, ICMRunFiles.LevelFile) },
                Directory.GetFiles(Path.Combine(this.runDirectory, ICMRunFiles.InputFilesDirectory)));
            Assert.Contains("3.000000", this.ReadInput(ICMRunFiles.LevelFile));
        }

        [Fact]
        public void CreateFiles_NoSeriesOrZeroStep_Throw()
        {
            // InputData with no series is rejected with InvalidDataException.
            Assert.Throws<InvalidDataException>(() => InputFileHelper.CreateICMFileQinOrLev(new InputData(InputType.QIN)));

            // A zero step for rain is rejected with InvalidOperationException rather than being
            // divided by.
            var ex = Assert.Throws<InvalidOperationException>(() => InputFileHelper.CreateICMFileRED(new InputData(InputType.RED) { TimeStep = TimeSpan.Zero }));
            Assert.Equal("timestep should be bigger than input timestep", ex.Message);
        }
    }
}
