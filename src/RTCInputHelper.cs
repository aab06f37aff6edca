/*
 * Builds the RTC control file for a run from regulator definitions. AggregateSamples resamples
 * each input's samples onto a fixed time grid and keeps only value changes. WriteRTCFile then
 * takes an existing <network>.rtc as a base, or starts a new one, and lets WriteRegulatorContent
 * insert each regulator's lines before writing Input/run.rtc. Each input becomes either time
 * ranges plus fixed-position rules, or a PID block of range, controller, time ranges and
 * fixed-control rules. Time ranges and rules share T{n} names, linking each rule to its time
 * range.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using FendaVia.ICM.Execution;
using FendaVia.ICM.Execution.RTC;

namespace FendaVia.ICM
{
    public static class RTCInputHelper
    {
        /// <summary>
        /// Returns new regulator objects: scalar settings are copied, and each input is rebuilt
        /// with its samples resampled by Aggregate. A regulator with null Inputs gets an empty
        /// array.
        /// </summary>
        public static RTCRegulator[] AggregateSamples(RTCRegulator[] regulators, DateTime start, DateTime end, TimeSpan step)
        {
            var regs = new List<RTCRegulator>();
            foreach (var regulator in regulators)
            {
                var regToAdd = new RTCRegulator() { DistanceDownStream = regulator.DistanceDownStream, InitialValue = regulator.InitialValue, OverrideOtherControl = regulator.OverrideOtherControl, RatesChangeNegative = regulator.RatesChangeNegative, RatesChangePositive = regulator.RatesChangePositive, Id = regulator.Id, Type = regulator.Type, ThresholdValue = regulator.ThresholdValue };

                var inputs = new List<RTCInput>();
                if (regulator.Inputs != null)
                {
                    foreach (var input in regulator.Inputs)
                    {
                        var samples = RTCInputHelper.Aggregate(start, end, step, input.Samples);
                        RTCInput inputToAdd = new RTCInput();
                        // Rebuilding a PID input as RTCPIDInput keeps WriteRegulatorContent
                        // routing it to CreatePID; the same PID value is assigned.
                        if (input is RTCPIDInput)
                        {
                            inputToAdd = new RTCPIDInput() { PID = ((RTCPIDInput)input).PID };
                        }

                        inputToAdd.Max = input.Max;
                        inputToAdd.Min = input.Min;
                        inputToAdd.ObjectId = input.ObjectId;
                        inputToAdd.RangeType = input.RangeType;
                        inputToAdd.Samples = samples;
                        inputToAdd.Start = input.Start;
                        inputToAdd.End = input.End;

                        inputs.Add(inputToAdd);
                    }
                }

                regToAdd.Inputs = inputs.ToArray();
                regs.Add(regToAdd);
            }

            return regs.ToArray();
        }

        public static void WriteRTCFile(string modelNetwork, string runDirectory, string rtcDirectory, RTCRegulator[] regulators)
        {
            var builder = new StringBuilder();
            var contentToWrite = new string[0];
            string rtcName = modelNetwork + ".rtc";
            // The base is the first file named <modelNetwork>.rtc found under rtcDirectory,
            // subfolders included.
            var rtcFile = Directory.GetFiles(rtcDirectory, rtcName, SearchOption.AllDirectories).FirstOrDefault();
            if (rtcFile != null)
            {
                var lines = File.ReadAllLines(rtcFile);
                // The base's last line is dropped so that the single TERMINATOR appended below
                // ends the file; the base keeps its own version line. An empty file gives an empty
                // base.
                contentToWrite = lines.Take(lines.Length - 1).ToArray();
            }
            else
            {
                builder.AppendLine("!Version=1,type=RTC,encoding=UTF8");
            }

            foreach (var line in WriteRegulatorContent(contentToWrite, regulators))
            {
                builder.AppendLine(line);
            }

            builder.AppendLine("TERMINATOR");
            string content = builder.ToString();
            string fileName = Path.Combine(runDirectory, ICMRunFiles.InputFilesDirectory, ICMRunFiles.RTCFile);
            if (!string.IsNullOrWhiteSpace(fileName) && !string.IsNullOrWhiteSpace(content))
            {
                File.WriteAllText(fileName, content);
            }
            else
            {
                throw new NotSupportedException(string.Format(ICMResources.ContentEmpty, fileName));
            }
        }

        /// <summary>
        /// Works on a copy of baseRTC and handles regulators in order. If no section line names a
        /// regulator, its lines go at the end, preceded by its header line. Otherwise they go just
        /// before the next section line, joining the regulator's existing section. Later regulators
        /// search content that already includes earlier insertions.
        /// </summary>
        public static string[] WriteRegulatorContent(string[] baseRTC, RTCRegulator[] regulators)
        {
            var rtc = baseRTC.ToList();
            foreach (var regulator in regulators)
            {
                List<string> rtcContent = new List<string>();
                string regulatorName = regulator.Id;
                int insertIndex = rtc.Count;

                // verifier si le fichier de baserModeleur possède des regulateurs déjà crée
                bool insertAtEnd = true;
                if (rtc.Count != 0)
                {
                    int index = RTCInputHelper.FindNextRegulatorIndex(regulatorName, rtc);
                    if (index != -1)
                    {
                        insertAtEnd = false;
                        insertIndex = index;
                    }
                }

                rtcContent.Add("   COMMENT Add dynamic rules by script");
                if (insertAtEnd)
                {
                    rtcContent.Add(regulator.CreateHeaderLine());
                }

                var regType = regulator.Type;
                var distance = regulator.DistanceDownStream;
                if (regulator.Inputs != null)
                {
                    int index = 0;
                    foreach (var input in regulator.Inputs)
                    {
                        var pidInput = input as RTCPIDInput;
                        if (pidInput != null)
                        {
                            string objectName = input.ObjectId;
                            // CreatePID returns its whole block as one string with embedded line
                            // breaks, or an empty string when the input has no samples.
                            var pidContent = RTCInputHelper.CreatePID(regType, objectName, pidInput, distance, index);

                            rtcContent.Add(pidContent);
                        }
                        else
                        {
                            // Times and rules are numbered from the same index, so Tn names a time
                            // range and the rule that applies during it.
                            var times = GetTimeRanges(input, index);
                            var rules = RTCInputHelper.GetRTCRules(regType, input.Samples, string.Empty, index);

                            rtcContent.AddRange(times.Select(r => r.ToString()));
                            rtcContent.AddRange(rules.Select(r => r.ToString()));
                        }

                        // The counter restarts at 0 for each regulator; with inputs of 3 and 2
                        // samples, the first uses T0–T2 and the second T3–T4.
                        index += input.Samples.Length;
                    }
                }

                rtc.InsertRange(insertIndex, rtcContent);
            }

            // Blank lines are removed here, including those from the base file and empty PID
            // blocks.
            return rtc.Where(l => !string.IsNullOrWhiteSpace(l)).ToArray();
        }

        /// <summary>
        /// Names rules T{index}, T{index+1} and so on in sample order; index 3 with two samples
        /// gives T3 and T4. An empty controllerName yields fixed-position rules holding the sample
        /// value; otherwise fixed-control rules tie the value to that controller.
        /// </summary>
        public static RTCRule[] GetRTCRules(RegulatorType itemType, Sample[] samples, string controllerName, int index = 0)
        {
            var startIndex = index;
            var rules = new List<RTCRule>();
            foreach (var sample in samples)
            {
                var name = string.Format("T{0}", startIndex++);

                if (string.IsNullOrEmpty(controllerName))
                {
                    RTCRule rule = new RTCFixedPositionRule(name, sample.Value);
                    rules.Add(rule);
                }
                else
                {
                    RTCRule rule = new RTCFixedControlRule(name, sample.Value, controllerName);
                    rules.Add(rule);
                }
            }

            return rules.ToArray();
        }

        public static string CreatePID(RegulatorType itemType, string objectName, RTCPIDInput input, double distanceDownStream, int startIndex)
        {
            var builder = new StringBuilder();

            // Without samples nothing is written, and the caller's blank-line filter drops the
            // empty result.
            if (input != null && input.Samples != null && input.Samples.Length != 0)
            {
                var rangeNameFormat = "Range{0}{1}";
                // For RangeType Z and startIndex 4, the sensor range is RangeZ4 and the controller
                // below is CTRL4.
                var rangeName = string.Format(rangeNameFormat, input.RangeType.ToString(), startIndex);

                RTCRange lastRange = null;
                switch (input.RangeType)
                {
                    case RangeType.Z:
                        lastRange = new RTCLevelRange(rangeName, objectName, distanceDownStream, input.Min, input.Max);
                        break;
                    case RangeType.Q:
                        lastRange = new RTCFlowRange(rangeName, objectName, distanceDownStream, input.Min, input.Max);
                        break;
                    // Only Z (level range) and Q (flow range) are handled; any other range type
                    // throws.
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, ICMResources.RangeTypeNotSupported, input.RangeType));
                }

                var controller = new RTCController() { Name = string.Format("CTRL{0}", startIndex), Sensor = rangeName };
                if (input.PID != null)
                {
                    controller.MeasurementInterval = input.PID.MeasurementInterval;
                    controller.FilterCoefficient = input.PID.FilterCoefficient;
                    controller.Proportional = input.PID.Proportional;
                    controller.Integral = input.PID.Integral;
                    controller.Differential = input.PID.Differential;
                }

                var ranges = GetTimeRanges(input, startIndex);
                var rules = RTCInputHelper.GetRTCRules(itemType, input.Samples, controller.Name, startIndex);

                // Block order is sensor range, controller, time ranges, then the fixed-control
                // rules that reference CTRL{n}.
                builder.AppendLine(lastRange.ToString());
                builder.AppendLine(controller.ToString());

                foreach (var range in ranges)
                {
                    builder.AppendLine(range.ToString());
                }

                foreach (var rtcLine in rules)
                {
                    builder.AppendLine(rtcLine.ToString());
                }
            }

            // TrimEnd strips the final line break so the caller can add the block as a single list
            // entry.
            return builder.ToString().TrimEnd();
        }

        /// <summary>
        /// Returns the line index where new rules for the regulator should go, or -1 when no
        /// section line names it.
        /// </summary>
        public static int FindNextRegulatorIndex(string regulatorName, List<string> baseRTCContent)
        {
            var nextIndex = -1;
            if (baseRTCContent != null && baseRTCContent.Count != 0)
            {
                var filters = new[]
                {
                        "   COMMENT",
                        "      RULE",
                        "     RANGE",
                        "     LOGIC",
                        "  VARIABLE",
                        "CONTROLLER",
                        "     TABLE",
                        "TABLEENTRY"
                };

                // Section lines are those that start with none of the indented keyword prefixes
                // above, so a version line or a blank line also counts as one.
                var sections = baseRTCContent.Where(c => filters.All(e => !c.StartsWith(e))).ToList();
                // The name must stand quoted or as the line's first field, so a name that is a
                // substring of another regulator's name does not match that regulator's line.
                var section = sections.SingleOrDefault(e => e.TrimStart().Split(' ')[0] == regulatorName || e.Contains(string.Format("\"{0}\"", regulatorName)));
                if (section != null)
                {
                    var index = sections.IndexOf(section);
                    // When the regulator's section is the last one, the insertion point is the
                    // end of the content, whose terminator the caller has already dropped.
                    nextIndex = baseRTCContent.Count;
                    if (sections.Count > index + 1)
                    {
                        var nextSection = sections[index + 1];
                        // The first line equal to the next section line becomes the insertion
                        // point, so new lines land just before it.
                        nextIndex = baseRTCContent.FindIndex(s => s == nextSection);
                    }
                }
            }

            return nextIndex;
        }

        /// <summary>
        /// Samples at start, start+step and so on, up to and including end. Each tick takes the
        /// last input in array order whose Time is not after it, so inputs must be in ascending
        /// time to get the latest value. A sample is emitted only when its value differs from the
        /// previous one, and ticks before the first input emit nothing. Example: 0:00–0:30 by 10
        /// minutes with inputs (0:05,1), (0:15,1), (0:25,2) gives (0:10,1) and (0:30,2).
        /// </summary>
        public static Sample[] Aggregate(DateTime start, DateTime end, TimeSpan step, Sample[] inputs)
        {
            var samples = new List<Sample>();
            Sample first = null;
            var currentTime = start;
            while (currentTime <= end)
            {
                var input = inputs.LastOrDefault(e => e.Time <= currentTime);
                if (input != null)
                {
                    if (first == null || first.Value != input.Value)
                    {
                        first = new Sample() { Value = input.Value, Time = currentTime };
                        samples.Add(first);
                    }
                }

                // step must be positive; otherwise currentTime never passes end and the loop does
                // not finish.
                currentTime = currentTime.Add(step);
            }

            return samples.ToArray();
        }

        /// <summary>
        /// Turns n samples into n consecutive ranges: each runs from its sample's time to the next
        /// sample's time, and the last has only a start. Example: 8:00, 9:00, 10:00 with index 2
        /// gives T2 8:00–9:00, T3 9:00–10:00 and T4 from 10:00.
        /// </summary>
        public static RTCRangeTime[] GetTimeRanges(Sample[] samples, int index = 0)
        {
            var times = new List<RTCRangeTime>();

            if (samples.Length == 0)
            {
                return times.ToArray();
            }

            var startIndex = index;
            var sample = samples[0];
            foreach (var nextSample in samples.Skip(1))
            {
                var range = new RTCRangeTime(string.Format("T{0}", startIndex++), sample.Time, nextSample.Time);
                times.Add(range);

                sample = nextSample;
            }

            var nameLast = string.Format("T{0}", startIndex++);
            times.Add(new RTCRangeTime(nameLast, sample.Time));
            return times.ToArray();
        }

        internal static RTCRangeTime[] GetTimeRanges(RTCInput input, int index = 0)
        {
            // With no samples, a Start and End pair yields one range T{index}; if either is
            // missing, the result below is empty.
            if (!input.Samples.Any())
            {
                if (input.Start.HasValue)
                {
                    if (input.End.HasValue)
                    {
                        return new[] { new RTCRangeTime(string.Format("T{0}", index), input.Start.Value, input.End.Value) };
                    }
                }
            }

            var times = GetTimeRanges(input.Samples, index);
            // End replaces the last range's end, and Start replaces the first range's start only
            // when End is also set; with no ranges, both are ignored.
            if (input.End.HasValue && times.Any())
            {
                var lastRange = times.Last();
                lastRange.EndTime = input.End.Value;

                if (input.Start.HasValue)
                {
                    times[0].StartTime = input.Start.Value;
                }
            }

            return times;
        }
    }
}
