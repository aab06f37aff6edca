/*
 * Data-contract settings for one simulation run: the model group and network, run names, waste
 * water, result saving and export selections, and a timeout. It also exposes fixed flag values and
 * a check that rejects invalid run times by throwing.
 */
using FendaVia.ICM.Results;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FendaVia.ICM.Execution
{
    [DataContract]
    public class RunParameters
    {
        /// <summary>
        /// The lists start empty rather than null, and ResultsMultiplier starts at 6.
        /// DataContractSerializer does not run constructors, so these defaults hold only for
        /// objects created with new.
        /// </summary>
        public RunParameters()
        {
            ResultsMultiplier = 6;
            SelectedNodeIDs = new List<string>();
            SelectedLinkIDs = new List<string>();
            ResultTypesToExport = new List<ICMResultType>();
        }

        [DataMember]
        public string ModelGroup { get; set; }

        [DataMember]
        public string RunName { get; set; }

        [DataMember]
        public string ModelNetwork { get; set; }

        [DataMember]
        public string WasteWater { get; set; }

        [DataMember]
        public string PreviousRunName { get; set; }

        [DataMember]
        public bool SaveResultAtEnd { get; set; }

        [DataMember]
        public int ResultsMultiplier { get; set; }

        [DataMember]
        public TimeSpan Timeout { get; set; }

        [DataMember]
        public List<string> SelectedNodeIDs { get; set; }

        [DataMember]
        public List<string> SelectedLinkIDs { get; set; }

        [DataMember]
        public List<ICMResultType> ResultTypesToExport { get; set; }

        /// <summary>
        /// These four flags always return the same constants and carry no DataMember, so they are
        /// never serialized.
        /// </summary>
        public int ExitOnFailedInit => 1;
        public int StorePRN => 0;
        public int DontLogRTCRuleChanges => 0;
        public int DontLogModeSwitches => 0;

        /// <summary>
        /// Returns true or throws; it never returns false. Equal start and end times pass. A time
        /// step of zero or a negative time step fails, so a zero step throws NotSupportedException
        /// with the TimeStepNotValid message.
        /// </summary>
        public bool CheckValidityDateTime(DateTime startTime, DateTime endTime, TimeSpan timeStep, TimeSpan inputTimeStep)
        {
            if (endTime < startTime) throw new NotSupportedException(string.Format(ICMResources.EndTimeNotValid, startTime, endTime));
            if (timeStep <= TimeSpan.Zero) throw new NotSupportedException(string.Format(ICMResources.TimeStepNotValid, timeStep));
            if (inputTimeStep <= TimeSpan.Zero) throw new NotSupportedException(string.Format(ICMResources.InputTimeStepNotValid, inputTimeStep));

            return true;
        }
    }
}
