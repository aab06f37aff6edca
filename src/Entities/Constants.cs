/*
 * These are the type codes that Link.CreateLink and Node.CreateNode switch on to decide which
 * entity subclass to build.
 */
namespace FendaVia.ICM.Entities
{
    public enum LinkType
    {
        COND, FLAP, ORIFIC, SLUICE, WEIR, VCWEIR, FIXPMP, VSPPMP, ROTPMP, VFDPMP, SCRPMP, VLDORF, VSGATE, RSGATE, VRGATE, VWWEIR, COWEIR, VNWEIR, TRWEIR, BRWEIR, 
    }

    public enum NodeType
    {
        MANHOLE, OUTFALL, STORAGE, POND
    }
}
