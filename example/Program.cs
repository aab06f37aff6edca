/*
 * Reads the network export named by the first argument, prints how many nodes and links it holds
 * of each concrete kind, then fills a run folder under the second argument without starting the
 * engine. One RunParameters object feeds both the window check and the execution script. One time
 * window, two hours at a 15-minute input step, is shared by the inflow series, the RTC aggregation
 * and the script builder, so changing it moves all three together. The Input and Output folders
 * are created first because the helpers only write into the run folder they are given.
 */
using FendaVia.ICM.Entities;
using FendaVia.ICM.Execution;
using FendaVia.ICM.Results;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FendaVia.ICM.Example
{
    /// <summary>
    /// Reads a network export and prepares one run folder: input files, run.rtc and the scripts
    /// that the engine's Ruby scripting host would run. The engine itself is not started.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var networkFile = args[0];
            var runsDirectory = args[1];

            // 1. Read the network.
            var project = ICMProject.Read(File.ReadAllBytes(networkFile));
            // Grouping is by runtime type name, so each concrete subclass such as Manhole or
            // Outfall gets its own count line.
            foreach (var kind in project.Nodes.GroupBy(e => e.GetType().Name))
            {
                Console.WriteLine($"{kind.Count()} node(s) of kind {kind.Key}");
            }
            foreach (var kind in project.Links.GroupBy(e => e.GetType().Name))
            {
                Console.WriteLine($"{kind.Count()} link(s) of kind {kind.Key}");
            }

            // The file name without extension is used twice: as the network name inside the
            // scripts and as the base name of an existing RTC file that WriteRTCFile merges into.
            var modelNetwork = Path.GetFileNameWithoutExtension(networkFile);
            var parameters = new RunParameters
            {
                ModelGroup = "Example Group",
                ModelNetwork = modelNetwork,
                WasteWater = "Dry Weather",
                RunName = "ExampleRun",
                PreviousRunName = "PreviousRun",
                SaveResultAtEnd = true
            };
            // A non-empty SelectedNodeIDs makes the execution script build a Selection List named
            // after the run, holding one '_nodes' row per ID; with no IDs no selection is written.
            parameters.SelectedNodeIDs.AddRange(project.Nodes.Select(e => e.NameId));
            // Each result type maps to an export attribute (NodeLevel to "depnod", LinkDsFlow to
            // "ds_flow"), giving the script a Node entry and a Link entry in attributeFilterArray.
            parameters.ResultTypesToExport.Add(ICMResultType.NodeLevel);
            parameters.ResultTypesToExport.Add(ICMResultType.LinkDsFlow);

            // 2. Create the run folder with its Input and Output folders.
            var runDirectory = Path.Combine(runsDirectory, parameters.RunName);
            // The tests also create the Input folder before calling the helpers, which write their
            // files inside it.
            Directory.CreateDirectory(Path.Combine(runDirectory, ICMRunFiles.InputFilesDirectory));
            Directory.CreateDirectory(Path.Combine(runDirectory, ICMRunFiles.ResultDirectory));

            // The script writes the duration in minutes, so this two-hour window becomes Duration
            // = 120.
            var start = new DateTime(2026, 1, 1, 0, 0, 0);
            var end = start.AddHours(2);
            var inputStep = TimeSpan.FromMinutes(15);
            // The simulation step is written to the script in seconds (TimeStep = 60).
            // CheckValidityDateTime below rejects a step that is zero or negative.
            var simulationStep = TimeSpan.FromSeconds(60);

            // 3. Write an inflow file for the first manhole.
            var inflow = new ObjectSample
            {
                Id = project.Nodes.OfType<Manhole>().First().NameId,
                CodeIW = InputType.QIN,
                Samples = new[]
                {
                    new Sample { Time = start, Value = 0.10 },
                    new Sample { Time = start.AddMinutes(30), Value = 0.25 },
                    new Sample { Time = start.AddHours(1), Value = 0.05 }
                }
            };
            // The series is built for QIN over the window at the input step. WriteInputFiles then
            // writes only the inflow file into the Input folder.
            var inputData = InputFileHelper.InitializeInputData(new[] { inflow }, InputType.QIN, start, inputStep, end);
            InputFileHelper.WriteInputFiles(runDirectory, inputData);

            // 4. Write run.rtc for the pump, merged into <network>.rtc when one stands beside the network file.
            var pump = project.Links.OfType<Pump>().First();
            var regulator = new RTCRegulator
            {
                Id = pump.NameId,
                Type = RegulatorType.PUMP,
                ThresholdValue = pump.ThresholdValue,
                RatesChangePositive = pump.RatesChangePositive,
                RatesChangeNegative = pump.RatesChangeNegative,
                Inputs = new[]
                {
                    new RTCInput
                    {
                        // The pump's own ID is the controlled object. A T range type turns the
                        // samples into time ranges T0, T1 and so on, each with a POS rule.
                        ObjectId = pump.NameId,
                        RangeType = RangeType.T,
                        Samples = new[]
                        {
                            new Sample { Time = start, Value = 0.0 },
                            new Sample { Time = start.AddMinutes(45), Value = 0.3 },
                            new Sample { Time = start.AddHours(1.5), Value = 0.0 }
                        }
                    }
                }
            };
            // Aggregation at the input step merges consecutive steps that carry the same value
            // into one range, and the last range is left open-ended.
            var regulators = RTCInputHelper.AggregateSamples(new[] { regulator }, start, end, inputStep);
            // GetFullPath comes first because GetDirectoryName of a bare file name returns an
            // empty string, while the full path always yields a directory.
            var rtcDirectory = Path.GetDirectoryName(Path.GetFullPath(networkFile));
            // Writes Input/run.rtc. When a base RTC file for modelNetwork exists, its lines are
            // kept, the new rules go under the matching regulator, and unknown regulators are
            // appended before TERMINATOR.
            RTCInputHelper.WriteRTCFile(modelNetwork, runDirectory, rtcDirectory, regulators);

            // 5. Check the window, then write the scripts.
            parameters.CheckValidityDateTime(start, end, simulationStep, inputStep);
            // Keys are file names from ICMRunFiles and values are the script text. Each script
            // lands in the run folder root, next to Input and Output.
            var scripts = new Dictionary<string, string>
            {
                [ICMRunFiles.RunSimRubyFile] = RubyScriptHelper.BuildExecutionScript(parameters, start, end, simulationStep),
                [ICMRunFiles.DeleteRunRubyFile] = RubyScriptHelper.BuildDeleteRunScript(parameters.ModelGroup, new List<string> { parameters.RunName }),
                [ICMRunFiles.RunListFile] = RubyScriptHelper.BuildListRunScript(),
                [ICMRunFiles.CheckExistenceFile] = RubyScriptHelper.BuildVerificationScript(parameters.ModelGroup, parameters.RunName, ICMObjectType.Run),
                [ICMRunFiles.getWorkingFolder] = RubyScriptHelper.BuildGetWorkingFolderScript()
            };
            foreach (var script in scripts)
            {
                File.WriteAllText(Path.Combine(runDirectory, script.Key), script.Value);
            }

            // The recursive listing is sorted so the printed order does not depend on file system
            // enumeration.
            foreach (var file in Directory.GetFiles(runDirectory, "*", SearchOption.AllDirectories).OrderBy(e => e))
            {
                Console.WriteLine($"wrote {file}");
            }
        }
    }
}
