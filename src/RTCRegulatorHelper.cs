/*
 * Rewrites, in place, every time stored in a regulator's inputs as local time.
 */
using FendaVia.ICM.Execution;

namespace FendaVia.ICM
{
    public static class RTCRegulatorHelper
    {
        /// <summary>
        /// Set local datetime for each input in a regulator
        /// </summary>
        public static void SetDatesToLocale(this RTCRegulator regulator)
        {
            if (regulator.Inputs != null)
            {

                foreach (var input in regulator.Inputs)
                {
                    foreach (var sample in input.Samples)
                    {
                        // DateTime.ToLocalTime treats Unspecified values as UTC and leaves Local
                        // values unchanged, so a repeated call changes nothing; Start and End are
                        // converted only when they have a value.
                        sample.Time = sample.Time.ToLocalTime();
                    }
                    if (input.Start.HasValue)
                    {
                        input.Start = input.Start.Value.ToLocalTime();
                    }
                    if (input.End.HasValue)
                    {
                        input.End = input.End.Value.ToLocalTime();
                    }
                }
            }
        }
    }
}
