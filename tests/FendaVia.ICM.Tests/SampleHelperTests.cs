/*
 * Checks SampleHelper's two resampling modes on a fixed 15-minute grid: ResampleData holds the
 * last value, while ResampleRainData keeps each interval's latest sample. Samples are listed out
 * of time order.
 */
using FendaVia.ICM.Execution;
using FendaVia.ICM.Web;
using System;
using System.Linq;
using Xunit;

namespace FendaVia.ICM.Tests
{
    public class SampleHelperTests
    {
        private static readonly DateTime Start = new DateTime(2024, 2, 1, 13, 0, 0);

        [Fact]
        public void ResampleData_HoldsLastValue_ZeroBeforeFirstSample_EndExcluded()
        {
            // Minute 0 gives 0 because no sample exists yet; value 1 from minute 10 holds at 15
            // and 30; value 2 from minute 35 appears at 45.
            var samples = new[]
            {
                new Sample { Time = Start.AddMinutes(35), Value = 2 },
                new Sample { Time = Start.AddMinutes(10), Value = 1 },
            };

            var result = SampleHelper.ResampleData(Start, Start.AddHours(1), samples, TimeSpan.FromMinutes(15));

            Assert.Equal(new[] { 0.0, 1, 1, 2 }, result.Select(e => e.Value));
            // The grid stops at 45 because the one-hour end is excluded.
            Assert.Equal(new[] { 0, 15, 30, 45 }, result.Select(e => (int)(e.Time - Start).TotalMinutes));
        }

        [Fact]
        public void ResampleRainData_KeepsLastSampleOfEachInterval_ZeroWhenEmpty()
        {
            // Interval 0–15 yields 4 from minute 10, the later time rather than the later list
            // entry. Interval 15–30 has no samples, so it gives 0, and minute 30 falls in the
            // interval starting at 30.
            var samples = new[]
            {
                new Sample { Time = Start.AddMinutes(10), Value = 4 },
                new Sample { Time = Start.AddMinutes(5), Value = 3 },
                new Sample { Time = Start.AddMinutes(30), Value = 5 },
            };

            var result = SampleHelper.ResampleRainData(Start, Start.AddMinutes(45), samples, TimeSpan.FromMinutes(15));

            Assert.Equal(new[] { 4.0, 0, 5 }, result.Select(e => e.Value));
        }
    }
}
