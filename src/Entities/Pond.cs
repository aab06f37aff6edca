/*
 * Pond is the Node subtype created for POND rows and adds no members of its own.
 */
namespace FendaVia.ICM.Entities
{
    public class Pond : Node
    {
        public Pond()
        {
        }
    }
}
