/*
 * String constants naming the object kinds used: model groups and networks, waste water, rainfall,
 * level and inflow events, selection lists and runs.
 */
namespace FendaVia.ICM
{
    public class ICMObjectType
    {
        public const string ModelGroup = "Model Group";
        public const string ModelNetwork = "Model Network";
        public const string WasteWater = "Waste Water";
        public const string RainFall = "Rainfall Event";
        public const string Level = "Level";
        public const string Inflow = "Inflow";
        public const string SelectionList = "Selection List";
        public const string Run = "Run";
    }
}
