/*
 * Base for every RTC range, holding a name and a downstream distance. The distance stays 0 when
 * only the name constructor runs.
 */
namespace FendaVia.ICM.Execution.RTC
{
    public abstract class RTCRange
    {
        public RTCRange(string name)
        {
            Name = name;
        }

        public RTCRange(string name, double distance) : this(name)
        {
            DistanceDownstream = distance;
        }

        public string Name { get; set; }
        public double DistanceDownstream { get; set; }
    }
}
