/*
 * Rules pair a range name, stored as Condition, with an action, and each rule writes itself as one
 * fixed-width RULE line. A fixed control rule hands a set point to a named controller (CTRL), a
 * fixed position rule sets a position directly (POS), and a time switch prints ON or OFF.
 */
namespace FendaVia.ICM.Execution.RTC
{
    public class RTCFixedControlRule : RTCRule
    {
        public RTCFixedControlRule(string rangeName, double setPoint, string controller) : base(rangeName)
        {
            SetPoint = setPoint;
            Controller = controller;
        }

        public string Controller { get; set; }
        public double SetPoint { get; set; }

        public override string ToString()
        {
            // The six trailing spaces are part of the output line. For example, R1, 0.5 and C1
            // give R1 padded to 10, CTRL, 0.5 padded to 8 and C1 padded to 10.
            return string.Format("      RULE {0,10}  CTRL {1,8} {2,10}      ", Condition, SetPoint.ToICMString(), Controller);
        }
    }

    public class RTCFixedPositionRule : RTCRule
    {
        public RTCFixedPositionRule(string rangeName, double setPoint) : base(rangeName)
        {
            SetPoint = setPoint;
        }

        public double SetPoint { get; set; }

        public override string ToString()
        {
            return string.Format("      RULE {0,10}   POS {1,8}", Condition, SetPoint.ToICMString());
        }
    }

    /// <summary>
    /// RTCRule itself does not override ToString, so each concrete rule must supply its own line
    /// format.
    /// </summary>
    public abstract class RTCRule
    {
        public RTCRule(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; set; }
    }
    
    public class RTCTimeSwitchRule : RTCRule
    {
        public RTCTimeSwitchRule(string rangeName, int isOff) : base(rangeName)
        {
            IsOff = isOff;
        }

        public int IsOff { get; set; }

        public override string ToString()
        {
            // Only exactly 1 prints OFF. Any other value, including 0 or 2, prints ON.
            return string.Format("      RULE {0,10} {1,5}", Condition, IsOff == 1 ? "OFF" : "ON");
        }
    }
}
