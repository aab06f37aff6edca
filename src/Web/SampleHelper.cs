using System;
using System.Collections.Generic;
using System.Linq;
using FendaVia.ICM.Execution;

namespace FendaVia.ICM.Web
{
  /// <summary>
  /// resample the data with new timestep
  /// </summary>
  public static class SampleHelper
  {
    /// <summary>
    /// resample the data with new timestep
    /// </summary>
    /// <param name="startTime">new time serie period start</param>
    /// <param name="endTime">new time serie period end</param>
    /// <param name="dataSamples">origin sample data</param>
    /// <param name="timeStep">new time step</param>
    /// <returns>resampled data with new period and time step</returns>
    public static Sample[] ResampleData( DateTime startTime, DateTime endTime, Sample[] dataSamples, TimeSpan timeStep)
		{
			var resultSamples = new List<Sample>();

			var time = startTime;
			// OrderBy is deferred and re-evaluated by every LastOrDefault call, so each output
			// step re-sorts the input.
			var orderedSamples = dataSamples.OrderBy(e => e.Time);
			// endTime is exclusive. With start 00:00, end 01:00 and step 15 minutes there are four
			// outputs: 00:00, 00:15, 00:30 and 00:45. A zero or negative step never ends the loop.
			while (time < endTime)
			{
				// Step-hold: each output takes the latest sample at or before its time; times
				// before the first sample get 0.
				var sample = orderedSamples.LastOrDefault(d => d.Time <= time);

				var value = 0.0;
				if (sample != null)
				{
					value = sample.Value;
				}
				resultSamples.Add(new Sample() { Value = value, Time = time });

				time += timeStep;
			}


			return resultSamples.ToArray();

		}

    public static Sample[] ResampleRainData(DateTime startTime, DateTime endTime, Sample[] dataSamples, TimeSpan timeStep)
    {
      var resultSamples = new List<Sample>();

      var time = startTime;
      var orderedSamples = dataSamples.OrderBy(e => e.Time);
      while (time < endTime)
      {
        var endTimeStep = time + timeStep;
        // Rain is read per interval [time, time + step); only the last sample in each interval is
        // kept, not summed, and an empty interval gives 0.
        var sample = orderedSamples.LastOrDefault(d => d.Time >= time && d.Time < endTimeStep);
        
        var value = 0.0;
        if (sample != null)
        {
          value = sample.Value;
        }
        resultSamples.Add(new Sample() {Value = value, Time = time});

        time += timeStep;
      }

      return resultSamples.ToArray();
    }
  }
}
