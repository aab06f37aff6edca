/*
 * Enumerations used in data contracts: simulation status, RTC range and input kinds, regulator
 * kinds and execution outcome. Every member carries EnumMember, which a data-contract enum needs
 * for a value to be serialized, so any new member needs the attribute too.
 */
using System.Runtime.Serialization;

namespace FendaVia.ICM
{
    [DataContract(Namespace = Consts.DataContractNamespace)]
    public enum ICMSimStatus
    {
        [EnumMember] Running,
        [EnumMember] Success,
        [EnumMember] Fail,
        [EnumMember] Active,
        [EnumMember] None,
        [EnumMember] Cancelled
    }

    [DataContract(Namespace = Consts.DataContractNamespace)]
    public enum RangeType
    {
        /// <summary>
        /// T, Z and Q are the letters that RTCRangeTime, RTCLevelRange and RTCFlowRange write into
        /// their RANGE lines.
        /// </summary>
        [EnumMember] T, //Time.
        [EnumMember] Z, //Local node level.
        [EnumMember] Q, //Flow
        [EnumMember] Y
    }

    [DataContract(Namespace = Consts.DataContractNamespace)]
    public enum InputType
    {
        [EnumMember] LEV,
        [EnumMember] QIN,
        [EnumMember] RED,
        [EnumMember] RTC
    }

    [DataContract(Namespace = Consts.DataContractNamespace)]
    public enum RegulatorType
    {
        [EnumMember] PUMP,
        [EnumMember] WEIR,
        [EnumMember] GATE
    }

    [DataContract(Namespace = Consts.DataContractNamespace)]
    public enum ICMExecutionResult
    {
        [EnumMember] Success,
        [EnumMember] Error,
        [EnumMember] Cancelled
    }

}
