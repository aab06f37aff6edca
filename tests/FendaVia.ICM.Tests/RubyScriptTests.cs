/*
 * Tests the Ruby script text from RubyScriptHelper and the window check in
 * RunParameters.CheckValidityDateTime, mostly by searching built scripts for expected lines.
 * Parameters gives a fixed run named Run1 with a previous run Run0 and the chosen result types.
 * Script builds a one-hour execution script at a 60-second step from Start.
 */
using FendaVia.ICM.Execution;
using FendaVia.ICM.Results;
using System;
using System.Collections.Generic;
using Xunit;

namespace FendaVia.ICM.Tests
{
    public class RubyScriptTests
    {
        private static readonly DateTime Start = new DateTime(2024, 2, 1, 13, 5, 0);

        private static RunParameters Parameters(params ICMResultType[] types)
        {
            // PreviousRunName is always set here, so the previous-run lines appear in every
            // execution script built by these tests.
            var parameters = new RunParameters { ModelGroup = "Group", ModelNetwork = "Net", WasteWater = "Dry", RunName = "Run1", PreviousRunName = "Run0" };
            parameters.ResultTypesToExport.AddRange(types);
            return parameters;
        }

        private static string Script(RunParameters parameters)
        {
            return RubyScriptHelper.BuildExecutionScript(parameters, Start, Start.AddHours(1), TimeSpan.FromSeconds(60));
        }

        [Fact]
        public void BuildExecutionScript_RunsSimulationAndExportsFilteredResults()
        {
            var parameters = Parameters(ICMResultType.NodeLevel, ICMResultType.LinkDsFlow);
            // The end is after the start and both steps are positive, so the check returns true.
            Assert.True(parameters.CheckValidityDateTime(Start, Start.AddHours(6), TimeSpan.FromSeconds(60), TimeSpan.FromMinutes(5)));

            // A six-hour window gives Duration = 360, which shows the duration is written in
            // minutes. The step stays 60 seconds, and Start is written as DateTime.new with its
            // components. Imported objects are named after the run, for example Run1Inflow.
            var script = RubyScriptHelper.BuildExecutionScript(parameters, Start, Start.AddHours(6), TimeSpan.FromSeconds(60));

            Assert.Contains("inflow = model_group.import_new_model_object 'Inflow','Run1Inflow','',inflow_path,0", script);
            Assert.Contains("ro['rtc_data'] = File.read(rtc_path)", script);
            Assert.Contains("runParamHash['Start Time'] =DateTime.new(2024,2,1,13,5,0)", script);
            Assert.Contains("runParamHash['Duration'] = 360", script);
            Assert.Contains("runParamHash['TimeStep'] = 60", script);
            Assert.Contains("run = model_group.new_run('Run1',model_network,nil,rainfall,nil,runParamHash)", script);
            Assert.Contains("simRunSucess = File.join(current_directory, 'SimStatus.txt')", script);
            // IndexOf returns -1 when the line is absent, which fails the range check. The filter
            // must also come before the export call.
            var filter = script.IndexOf("attributeFilterArray = [" + Environment.NewLine + "[\"Node\",[\"depnod\"]],[\"Link\",[\"ds_flow\"]]]");
            Assert.InRange(filter, 0, script.IndexOf("sim.results_csv_export_ex(selection,attributeFilterArray,WSApplication.results_folder)"));
        }

        [Fact]
        public void CheckValidityDateTime_RefusesEndBeforeStartAndNonPositiveSteps()
        {
            var parameters = new RunParameters();
            var minute = TimeSpan.FromMinutes(1);

            // An end one second before the start is refused. Start equal to end passes the date
            // test and reaches the step checks: a zero simulation step and a negative input step
            // each give their own message.
            Assert.Equal("endTime is not in a valid format...",
                Assert.Throws<NotSupportedException>(() => parameters.CheckValidityDateTime(Start, Start.AddSeconds(-1), minute, minute)).Message);
            Assert.Equal("Time step is not in a valid format...",
                Assert.Throws<NotSupportedException>(() => parameters.CheckValidityDateTime(Start, Start, TimeSpan.Zero, minute)).Message);
            Assert.Equal("timestep is not in a valid format...",
                Assert.Throws<NotSupportedException>(() => parameters.CheckValidityDateTime(Start, Start, minute, -minute)).Message);
        }

        [Fact]
        public void ExportFilter_NodesOnlyLinksOnlyOrNone()
        {
            // With nodes only, the Node entry keeps a trailing comma. With links only, the list
            // starts at the Link entry. NodeVolume and LinkVolume both map to "volume", and
            // LinkPumpState maps to "pmpstate".
            Assert.EndsWith("[" + Environment.NewLine + "[\"Node\",[\"depnod\", \"volume\"]],]" + Environment.NewLine,
                RubyScriptHelper.BuildExportResultList(new List<ICMResultType> { ICMResultType.NodeLevel, ICMResultType.NodeVolume }));
            Assert.EndsWith("[" + Environment.NewLine + "[\"Link\",[\"volume\", \"pmpstate\"]]]" + Environment.NewLine,
                RubyScriptHelper.BuildExportResultList(new List<ICMResultType> { ICMResultType.LinkVolume, ICMResultType.LinkPumpState }));

            // AddResultFilter builds the filter on one line, with a space after each opening
            // bracket of an entry.
            Assert.Equal("attributeFilterArray = [[ \"Node\",[\"depnod\"]],[ \"Link\",[\"ds_flow\", \"volume\"]]]",
                RubyScriptHelper.AddResultFilter(new List<ICMResultType> { ICMResultType.NodeLevel, ICMResultType.LinkDsFlow, ICMResultType.LinkVolume }));

            var script = Script(Parameters());
            // With no result types the filter is nil, so the export takes every attribute the
            // engine offers.
            Assert.DoesNotContain("attributeFilterArray = [", script);
            Assert.Contains("attributeFilterArray = nil", script);
        }

        [Fact]
        public void BuildExecutionScript_EscapesQuotesAndBackslashesInNames()
        {
            var parameters = Parameters();
            parameters.RunName = "O'Brien";
            parameters.ModelGroup = @"A\B";

            // Quotes and backslashes are escaped with a backslash inside Ruby single-quoted
            // strings, and the group path gets the MODG~ prefix.
            var script = Script(parameters);

            Assert.Contains(@"model_group = db.model_object 'MODG~A\\B'", script);
            Assert.Contains(@"run = model_group.new_run('O\'Brien',", script);
        }

        [Fact]
        public void BuildExecutionScript_PreviousRunAndSaveFinalState()
        {
            var parameters = Parameters();
            var script = Script(parameters);
            Assert.Contains("previous_run = model_group.find_child_model_object 'Run','Run0'", script);
            // The previous run's state is looked up in a sibling folder of the current run
            // directory, under Output and the database folder.
            Assert.Contains("previousFolder = File.join(File.expand_path('..', current_directory), 'Run0', 'Output', guid_db)", script);
            Assert.DoesNotContain("Save Final State", script);

            // Save Final State is written only when SaveResultAtEnd is true.
            parameters.SaveResultAtEnd = true;
            script = Script(parameters);
            Assert.Contains("runParamHash['Save Final State'] = true", script);
        }

        [Fact]
        public void BuildExecutionScript_SelectionListOnlyWhenIdsGiven()
        {
            var parameters = Parameters();
            Assert.DoesNotContain("Selection List", Script(parameters));

            // Node IDs become '_nodes' rows and link IDs become '_links' rows of one selection
            // list.
            parameters.SelectedNodeIDs.Add("N1");
            parameters.SelectedLinkIDs.Add("N1.1");
            var script = Script(parameters);

            Assert.Contains("selection = model_group.new_model_object('Selection List', 'Run1MySelection')", script);
            Assert.Contains("ro = on.row_object '_nodes', 'N1'", script);
            Assert.Contains("ro = on.row_object '_links', 'N1.1'", script);
            Assert.Contains("on.save_selection selection", script);
        }

        [Fact]
        public void HousekeepingScripts_DeleteListVerifyAndWorkingFolder()
        {
            // For each run name, the run and four objects named after it (Rainfall Event, Level,
            // Inflow, Selection List) are deleted, each behind a nil check so that a missing
            // object is skipped.
            var delete = RubyScriptHelper.BuildDeleteRunScript("Group", new List<string> { "Run1" });
            Assert.Contains("model_group = db.model_object 'MODG~Group'", delete);
            foreach (var (type, name) in new[] { ("Run", "Run1"), ("Rainfall Event", "Run1Rainfall"), ("Level", "Run1Level"), ("Inflow", "Run1Inflow"), ("Selection List", "Run1MySelection") })
            {
                Assert.Contains($"child_object = model_group.find_child_model_object '{type}','{name}'" + Environment.NewLine + "if (!child_object.nil?)" + Environment.NewLine + " child_object.delete", delete);
            }

            // These scripts write ResultRunList.txt, CheckExistenceResult.txt and
            // workingFolderPath.txt into the script's directory, which are the files ResultsReader
            // reads back.
            var list = RubyScriptHelper.BuildListRunScript();
            Assert.Contains("runList = File.join(current_directory, 'ResultRunList.txt')", list);
            Assert.Contains("if (c.type == 'Run')", list);

            var verify = RubyScriptHelper.BuildVerificationScript("Group", "Run1", ICMObjectType.Run);
            Assert.Contains("modelObject = modelGroup.find_child_model_object 'Run','Run1'", verify);
            Assert.Contains("checkExistenceResult = File.join(current_directory, 'CheckExistenceResult.txt')", verify);

            Assert.Contains("result_file_path = File.join(current_directory, 'workingFolderPath.txt')", RubyScriptHelper.BuildGetWorkingFolderScript());
        }
    }
}
