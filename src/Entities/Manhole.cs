/*
 * Manhole is the Node subtype created for MANHOLE rows and adds nothing to the base members.
 */
namespace FendaVia.ICM.Entities
{
    public class Manhole : Node
    {
        public Manhole()
        {
        }

    }
}
