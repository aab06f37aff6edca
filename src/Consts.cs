/*
 * Holds the data contract namespace string and creates trace sources named after this class's
 * namespace.
 */
using System.Diagnostics;

namespace FendaVia.ICM
{
    internal static class Consts
    {
        public const string DataContractNamespace = "http://schemas.fendavia.com/influx/icm/1.0.0";

        public static TraceSource CreateTraceSource()
        {
            return new TraceSource(typeof(Consts).Namespace);
        }
    }
}
