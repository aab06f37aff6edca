/*
 * Threshold and positive and negative rate-of-change settings, implemented by Pump, Sluice and
 * Weir.
 */
namespace FendaVia.ICM.Entities
{
    public interface IControlableLink
    {
        double ThresholdValue { get; set; }
        double RatesChangePositive { get; set; }
        double RatesChangeNegative { get; set; }
    }
}
