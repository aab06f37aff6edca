/*
 * Outfall is the Node subtype created for OUTFALL rows and adds no members of its own.
 */
namespace FendaVia.ICM.Entities
{
    public class Outfall : Node
    {
        public Outfall()
        {
        }
    }
}
