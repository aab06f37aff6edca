/*
 * FlapValve is the Link subtype built for FLAP rows and adds nothing to the base Link members.
 */
namespace FendaVia.ICM.Entities
{
    public class FlapValve : Link
    {
        public FlapValve(LinkType linkType)
        {
            Type = linkType;
        }
    }
}
