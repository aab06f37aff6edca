/*
 * Turns the type codes found in the network file's text into LinkType and NodeType values. Each
 * code is matched without regard to case, because the input is upper-cased before the switch. Any
 * code outside the listed cases throws NotSupportedException, so an unknown type reaches the
 * caller as an exception and never as a default value.
 */
using FendaVia.ICM.Entities;
using System;

namespace FendaVia.ICM
{
    public static class TypeParser
    {
        public static LinkType ParseLink(string value)
        {
            // Upper-casing first means "cond", "Cond" and "COND" all return LinkType.COND, and a
            // null value throws from ToUpper before any case is tried.
            switch (value.ToUpper())
            {
                case "COND": return Entities.LinkType.COND;
                case "FIXPMP": return Entities.LinkType.FIXPMP;
                case "VSPPMP": return Entities.LinkType.VSPPMP;
                case "ROTPMP": return Entities.LinkType.ROTPMP;
                case "VFDPMP": return Entities.LinkType.VFDPMP;
                case "SCRPMP": return Entities.LinkType.SCRPMP;
                case "FLAP": return Entities.LinkType.FLAP;
                case "ORIFIC": return Entities.LinkType.ORIFIC;
                case "VLDORF": return Entities.LinkType.VLDORF;
                case "SLUICE": return Entities.LinkType.SLUICE;
                case "VSGATE": return Entities.LinkType.VSGATE;
                case "RSGATE": return Entities.LinkType.RSGATE;
                case "VRGATE": return Entities.LinkType.VRGATE;
                case "VCWEIR": return Entities.LinkType.VCWEIR;
                case "WEIR": return Entities.LinkType.WEIR;
                case "VWWEIR": return Entities.LinkType.VWWEIR;
                case "COWEIR": return Entities.LinkType.COWEIR;
                case "VNWEIR": return Entities.LinkType.VNWEIR;
                case "TRWEIR": return Entities.LinkType.TRWEIR;
                case "BRWEIR": return Entities.LinkType.BRWEIR;
                default:
                    // The message shows the value as it was given, not the upper-cased form that
                    // was tested.
                    throw new NotSupportedException(string.Format(ICMResources.ObjectTypeNotSupported, value));
            }
        }

        public static NodeType ParseNode(string value)
        {
            switch (value.ToUpper())
            {
                case "MANHOLE": return Entities.NodeType.MANHOLE;
                case "OUTFALL": return Entities.NodeType.OUTFALL;
                case "STORAGE": return Entities.NodeType.STORAGE;
                case "POND": return Entities.NodeType.POND;
                default:
                    // Unlike ParseLink, this message is an inline English string and does not come
                    // from ICMResources.
                    throw new NotSupportedException($"The current node type is not supported : {value}");
            }
        }
    }
}
