/*
 * The result quantities a run can export, grouped into node results and link results.
 * RunParameters.ResultTypesToExport holds a selection of them. Every member carries EnumMember so
 * it serializes by name, and any added member needs the attribute as well.
 */
namespace FendaVia.ICM.Results
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum ICMResultType
    {
        #region Nodes

        [EnumMember]
        NodeFloodDepth,

        [EnumMember]
        NodeFloodVolume,

        [EnumMember]
        NodeVolume,

        [EnumMember]
        NodeInflow,

        [EnumMember]
        NodeLevel,

        #endregion

        #region Links

        [EnumMember]
        LinkDsDepth,

        [EnumMember]
        LinkDsFlow,
        
        [EnumMember]
        LinkUsDepth,

        [EnumMember]
        LinkUsFlow,

        [EnumMember]
        LinkUsVelocity,

        [EnumMember]
        LinkDSVelocity,

        [EnumMember]
        LinkVolume,

        [EnumMember]
        LinkSurchargeState,

        [EnumMember]
        LinkPumpState,

        [EnumMember]
        LinkGatePosition,

        #endregion
    }
}
