/*
 * Tests ResultsReader, which reads the text files left by the scripts: the run list, the existence
 * flag, the simulation status, the working folder and the result CSVs. Each test writes its lines
 * into a temporary folder that Dispose deletes.
 */
using FendaVia.ICM.Results;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace FendaVia.ICM.Tests
{
    public class ResultsReaderTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("icm-results-").FullName;

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        private string Write(string fileName, params string[] lines)
        {
            var path = Path.Combine(this.folder, fileName);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void Readers_ReadTheEngineAnswers()
        {
            // The run list has one name per line. The existence file holds "true" or "false". The
            // status text is parsed into ICMSimStatus, and the working folder is returned as
            // written.
            Assert.Equal(new[] { "Run1", "Run2" }, ResultsReader.GetRunList(this.Write(ICMRunFiles.ResultRunListFile, "Run1", "Run2")));
            Assert.True(ResultsReader.CheckExistence(this.Write(ICMRunFiles.CheckExistenceResult, "true")));
            Assert.Equal(ICMSimStatus.Success, ResultsReader.CheckSimStatus(this.Write(ICMRunFiles.SimStatus, "Success")));
            Assert.Equal("/data/work/guid", ResultsReader.getWorkingFolder(this.Write(ICMRunFiles.workingFolderPath, "/data/work/guid")));
        }

        [Fact]
        public void CheckExistence_FalseAndMissingFiles()
        {
            Assert.False(ResultsReader.CheckExistence(this.Write(ICMRunFiles.CheckExistenceResult, "false")));

            var missing = Path.Combine(this.folder, "missing.txt");
            // Every reader throws FileNotFoundException for a missing path rather than returning
            // an empty or default answer.
            Assert.Throws<FileNotFoundException>(() => ResultsReader.GetRunList(missing));
            Assert.Throws<FileNotFoundException>(() => ResultsReader.CheckExistence(missing));
            Assert.Throws<FileNotFoundException>(() => ResultsReader.CheckSimStatus(missing));
            Assert.Throws<FileNotFoundException>(() => ResultsReader.getWorkingFolder(missing));
            Assert.Throws<FileNotFoundException>(() => ResultsReader.ProcessFile(missing, ICMResultType.NodeLevel, new[] { "N1" }));
        }

        [Fact]
        public void ProcessFile_KeepsFilteredColumnsInHeaderOrder()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // The columns are Time and Seconds, then one column per object.
            var file = this.Write("depnod.csv",
                "Time,Seconds,N1,N2,N3",
                "02/01/2024 13:05:00,0,1.5,9,2.5",
                "02/01/2024 13:10:00,300,1.75,9,3");

            // Only the requested IDs are kept, and they come back in header order (N1 before N3)
            // regardless of request order. N2 is dropped. Time fills DateTime, Seconds fills
            // Offset, and the cell fills Value.
            var results = ResultsReader.ProcessFile(file, ICMResultType.NodeLevel, new[] { "N3", "N1" });

            Assert.Equal(new[] { "N1", "N3" }, results.Select(e => e.Id));
            Assert.All(results, e => Assert.Equal(ICMResultType.NodeLevel, e.ResultType));
            Assert.Equal(new[] { new DateTime(2024, 2, 1, 13, 5, 0), new DateTime(2024, 2, 1, 13, 10, 0) }, results[0].Samples.Select(e => e.DateTime));
            Assert.Equal(new[] { 0, 300 }, results[1].Samples.Select(e => e.Offset));
            Assert.Equal(new[] { 1.5, 1.75 }, results[0].Samples.Select(e => e.Value));
            Assert.Equal(new[] { 2.5, 3 }, results[1].Samples.Select(e => e.Value));
        }

        [Fact]
        public void ProcessFile_RowOfOtherWidthOrEmptyDate_Throws()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // A row wider than the header, or a row with an empty Time field, is rejected with
            // NotSupportedException.
            var wide = this.Write("wide.csv", "Time,Seconds,N1", "02/01/2024 13:05:00,0,1.5,2");
            var noDate = this.Write("nodate.csv", "Time,Seconds,N1", ",0,1.5");

            Assert.Throws<NotSupportedException>(() => ResultsReader.ProcessFile(wide, ICMResultType.NodeLevel, new[] { "N1" }));
            Assert.Throws<NotSupportedException>(() => ResultsReader.ProcessFile(noDate, ICMResultType.NodeLevel, new[] { "N1" }));
        }

        [Fact]
        public void ParseRequestDate_FollowsCurrentCulture()
        {
            // The same text parses by the current culture, month first under en-US and day first
            // under fr-FR.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Equal(new DateTime(2020, 3, 4), ResultsReader.ParseRequestDate("03/04/2020"));

            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            Assert.Equal(new DateTime(2020, 4, 3), ResultsReader.ParseRequestDate("03/04/2020"));
        }
    }
}
