/*
 * Generates Ruby scripts, as text, for the WSApplication scripting interface, and several of these
 * scripts write small result files beside themselves. The execution script imports each input file
 * that InputFileHelper wrote, if present, and optionally loads RTC data, a result filter and a
 * node/link selection. It then sets run parameters, replaces any run with the same name, launches
 * and waits for the simulation, records its status and exports CSV results. The delete script
 * removes a run along with the objects named after it. User-supplied names pass through
 * EscapeRubyString into single-quoted Ruby strings.
 */
using FendaVia.ICM.Execution;
using FendaVia.ICM.Results;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace FendaVia.ICM
{
    public static class RubyScriptHelper
    {
        /// <summary>
        /// Returns the full run script. Paths inside it are relative to the script's own folder, so
        /// the input files, RTC file and result folder must sit beside the script in the layout
        /// given by ICMRunFiles.
        /// </summary>
        public static string BuildExecutionScript(RunParameters parameters, DateTime startTime, DateTime endTime, TimeSpan timeStep)
        {
            // Backslashes from Path.Combine become forward slashes, so the relative path reads the
            // same inside Ruby's File.join.
            var rainfallPath = Path.Combine(ICMRunFiles.InputFilesDirectory, ICMRunFiles.RainFile).Replace('\\', '/');
            var inflowPath = Path.Combine(ICMRunFiles.InputFilesDirectory, ICMRunFiles.InflowFile).Replace('\\', '/');
            var levelPath = Path.Combine(ICMRunFiles.InputFilesDirectory, ICMRunFiles.LevelFile).Replace('\\', '/');
            var rtcRunPath = Path.Combine(ICMRunFiles.InputFilesDirectory, ICMRunFiles.RTCFile).Replace('\\', '/');
            var builder = new StringBuilder();
            #region Libraries
            builder.AppendLine("require 'securerandom'");
            builder.AppendLine("require 'date'");
            builder.AppendLine("require 'fileutils'");
            builder.AppendLine();
            builder.AppendLine("puts 'start script'");
            builder.AppendLine("# define the path");
            builder.AppendLine("current_directory = File.dirname(__FILE__)");
            builder.AppendLine($"rain_path = File.join(current_directory, '{rainfallPath}')");
            builder.AppendLine($"level_path = File.join(current_directory, '{levelPath}')");
            builder.AppendLine($"inflow_path = File.join(current_directory, '{inflowPath}')");
            builder.AppendLine($"rtc_path = File.join(current_directory, '{rtcRunPath}')");
            builder.AppendLine($"output_folder = File.join(current_directory, '{ICMRunFiles.ResultDirectory}')");

            builder.AppendLine();
            builder.AppendLine("puts 'end of directory'");
            builder.AppendLine("# open dataBase");
            builder.AppendLine("db=WSApplication.open nil,false");
            builder.AppendLine("guid_db = db.guid");
            // Results for this database go into a subfolder of the output folder named by the
            // database GUID; the previous-run files are copied into this same folder later in the
            // script.
            builder.AppendLine("log_folder = File.join(output_folder, guid_db)");
            builder.AppendLine("Dir.mkdir(log_folder) unless File.exists?(log_folder)");
            builder.AppendLine();
            builder.AppendLine("# set the result folder ");
            builder.AppendLine($"WSApplication.set_results_folder output_folder");
            builder.AppendLine();
            builder.AppendLine("# get the model group");
            builder.AppendLine($"model_group = db.model_object 'MODG~{EscapeRubyString(parameters.ModelGroup)}'");
            builder.AppendLine();
            builder.AppendLine("puts 'find object model group'");
            builder.AppendLine("# get the model network");
            builder.AppendLine($"model_network = db.find_model_object '{ICMObjectType.ModelNetwork}','{EscapeRubyString(parameters.ModelNetwork)}'");
            builder.AppendLine();
            builder.AppendLine("puts 'find object model network'");
            builder.AppendLine("on = model_network.open");
            builder.AppendLine("# import the input files");
            // Every imported object starts as nil, so the run parameters and new_run below still
            // receive a value when an input file is absent.
            builder.AppendLine("rainfall = nil");
            builder.AppendLine("waste_water = nil");
            builder.AppendLine("level = nil");
            builder.AppendLine("inflow = nil");
            builder.AppendLine("selection = nil");
            builder.AppendLine("attributeFilterArray = nil");
            builder.AppendLine("# get the waste water");
            builder.AppendLine($"waste_water = model_group.find_child_model_object '{ICMObjectType.WasteWater}','{EscapeRubyString(parameters.WasteWater)}'");
            builder.AppendLine();
            builder.AppendLine("puts 'find object waste water'");
            // Each import happens only when that file exists. The imported object is named after
            // the run with a fixed suffix, the same suffixes that BuildDeleteRunScript removes.
            builder.AppendLine("if (File.file?(rain_path))");
            builder.AppendLine($"rainfall = model_group.import_new_model_object '{ICMObjectType.RainFall}','{EscapeRubyString(parameters.RunName)}Rainfall','',rain_path,0");
            builder.AppendLine("puts 'use rainfall'");
            builder.AppendLine("end");
            builder.AppendLine("if (File.file?(level_path))");
            builder.AppendLine($"level = model_group.import_new_model_object '{ICMObjectType.Level}','{EscapeRubyString(parameters.RunName)}Level','',level_path,0");
            builder.AppendLine("puts 'use level'");
            builder.AppendLine("end");
            builder.AppendLine("if (File.file?(inflow_path))");
            builder.AppendLine($"inflow = model_group.import_new_model_object '{ICMObjectType.Inflow}','{EscapeRubyString(parameters.RunName)}Inflow','',inflow_path,0");
            builder.AppendLine("puts 'use inflow'");
            builder.AppendLine("end");
            // The RTC text is written into the hw_rtc row of the base scenario inside a
            // transaction, then committed to the network without validation.
            builder.AppendLine("if (File.file?(rtc_path))");
            builder.AppendLine("on.transaction_begin");
            builder.AppendLine("on.current_scenario = nil");
            builder.AppendLine("ro = on.row_object('hw_rtc', nil)");
            builder.AppendLine("ro['rtc_data'] = File.read(rtc_path)");
            builder.AppendLine("ro.write");
            builder.AppendLine("on.transaction_commit");
            builder.AppendLine("on.commit_bypassing_validation('rtc')");
            builder.AppendLine("end");
            builder.AppendLine();
            #endregion
            #region exportResult
            // Nothing is added when no Node or Link result type is requested, which leaves
            // attributeFilterArray nil for the export.
            builder.Append(BuildExportResultList(parameters.ResultTypesToExport));
            #endregion
            #region SelectionNodes/Links
            // A selection list is created only when at least one of the two ID lists has items;
            // otherwise selection stays nil.
            if (parameters.SelectedNodeIDs != null || parameters.SelectedLinkIDs != null)
            {
                if ((parameters.SelectedNodeIDs?.Count ?? 0) != 0 || (parameters.SelectedLinkIDs?.Count ?? 0) != 0)
                {
                    builder.AppendLine("# define the selection list to filter the links and nodeds which you want to export");
                    builder.AppendLine("on.clear_selection");
                    builder.AppendLine("# create selection list");
                    builder.AppendLine("on.transaction_begin");
                    builder.AppendLine($"selection = model_group.new_model_object('{ICMObjectType.SelectionList}', '{EscapeRubyString(parameters.RunName)}MySelection')");
                    builder.AppendLine("on.transaction_commit");
                    builder.AppendLine("# set your selection list");
                    parameters.SelectedNodeIDs?.ForEach(item =>
                    {
                        builder.AppendLine($"ro = on.row_object '_nodes', '{EscapeRubyString(item)}'");
                        builder.AppendLine("ro.selected = true");
                    });
                    builder.AppendLine();
                    parameters.SelectedLinkIDs?.ForEach(item =>
                    {
                        builder.AppendLine($"ro = on.row_object '_links', '{EscapeRubyString(item)}'");
                        builder.AppendLine("ro.selected = true");
                    });
                    builder.AppendLine("#save the current selection to my model network");
                    builder.AppendLine("on.save_selection selection");
                }
            }
            #endregion
            #region DefineRun
            builder.AppendLine("# Define the run parameters");
            builder.AppendLine("runParamHash = Hash.new");
            builder.AppendLine("runParamHash['Waste Water'] = waste_water");
            builder.AppendLine("runParamHash['Level'] = level");
            builder.AppendLine("runParamHash['Inflow'] = inflow");
            // The start time is built from its components, so the Kind of startTime is ignored and
            // fractions of a second are dropped.
            builder.AppendLine($"runParamHash['Start Time'] =DateTime.new({startTime.Year},{startTime.Month},{startTime.Day},{startTime.Hour},{startTime.Minute},{startTime.Second})");
            // Duration is in minutes; for example, a six-hour window gives 360.
            builder.AppendLine($"runParamHash['Duration'] = {(endTime - startTime).TotalMinutes}");
            builder.AppendLine($"runParamHash['ResultsMultiplier'] = {parameters.ResultsMultiplier}");
            // Convert.ToInt32 rounds the seconds to the nearest integer, with ties going to the
            // even value.
            builder.AppendLine($"runParamHash['TimeStep'] = {Convert.ToInt32(timeStep.TotalSeconds)}");
            // Each integer flag maps to true only when it equals 1; any other value gives false.
            builder.AppendLine($"runParamHash['StorePRN'] = {(parameters.StorePRN == 1 ? "true" : "false")}");
            builder.AppendLine($"runParamHash['DontLogModeSwitches'] = {(parameters.DontLogModeSwitches == 1 ? "true" : "false")}");
            builder.AppendLine($"runParamHash['DontLogRTCRuleChanges'] = {(parameters.DontLogRTCRuleChanges == 1 ? "true" : "false")}");
            builder.AppendLine($"runParamHash['ExitOnFailedInit'] = {(parameters.ExitOnFailedInit == 1 ? "true" : "false")}");
            // When a run named PreviousRunName exists, its first simulation becomes the starting
            // state. Its result files are copied into this run's GUID folder from the sibling
            // folder named after that run, which uses the same layout this script writes.
            builder.AppendLine($"previous_run = model_group.find_child_model_object '{ICMObjectType.Run}','{EscapeRubyString(parameters.PreviousRunName)}'");
            builder.AppendLine("if (!previous_run.nil?)");
            builder.AppendLine("runParamHash['Sim'] = previous_run.children[0]");
            builder.AppendLine("runParamHash['Always Use Final State'] = true");
            builder.AppendLine("puts 'Copy previous run sims into current run output'");
            builder.AppendLine("previousFolder = File.join(File.expand_path('..', current_directory), '" + EscapeRubyString(parameters.PreviousRunName) + "', '" + ICMRunFiles.ResultDirectory + "', guid_db)");
            // The glob matches files named by the simulation's type followed by its id, with any
            // extension.
            builder.AppendLine("previousSims = \"#{previousFolder}/#{previous_run.children[0].type}#{previous_run.children[0].id.to_s}.*\"");
            builder.AppendLine("FileUtils.copy Dir[\"#{previousSims}\"], log_folder");
            builder.AppendLine("puts 'use previous run '");
            builder.AppendLine("end");
            // The final state is saved only when SaveResultAtEnd is set.
            if (parameters.SaveResultAtEnd)
            {
                builder.AppendLine("runParamHash['Save Final State'] = true");
            }
            #endregion
            builder.AppendLine("begin");
            builder.AppendLine("#if run exist delete it");
            // Any existing run with this name is deleted first, so the new run takes its place.
            builder.AppendLine($"Run_Exist = model_group.find_child_model_object '{ICMObjectType.Run}','{EscapeRubyString(parameters.RunName)}'");
            builder.AppendLine("if (!Run_Exist.nil?)");
            builder.AppendLine(" Run_Exist.delete");
            builder.AppendLine("end");

            builder.AppendLine("# create a new run for the model group with following parameters");
            builder.AppendLine($" run = model_group.new_run('{EscapeRubyString(parameters.RunName)}',model_network,nil,rainfall,nil,runParamHash)");
            builder.AppendLine("# create sim array");
            builder.AppendLine("simsArray = Array.new");
            builder.AppendLine("sim = run.children[0]");
            builder.AppendLine("simsArray << sim");
            builder.AppendLine();
            builder.AppendLine("# Connect to the local agent");
            builder.AppendLine("WSApplication.connect_local_agent(1)");
            // The script polls once per second while the status is 'None', then writes the final
            // status into the SimStatus file beside the script.
            builder.AppendLine("handles = WSApplication.launch_sims simsArray,'.',false,0,0");
            builder.AppendLine("while sim.status == 'None'");
            builder.AppendLine("  puts 'running'");
            builder.AppendLine("  sleep 1");
            builder.AppendLine("end");
            builder.AppendLine("puts sim.status");
            builder.AppendLine($"simRunSucess = File.join(current_directory, '{ICMRunFiles.SimStatus}')");
            builder.AppendLine($"result = File.open(simRunSucess, 'w') do | line |");
            builder.AppendLine("line.puts sim.status");
            builder.AppendLine("end");
            builder.AppendLine();
            builder.AppendLine("# Export the result with filter");
            // CSV export runs only on 'Success' and is filtered by the selection and the attribute
            // filter, either of which may still be nil.
            builder.AppendLine("if sim.status == 'Success'");
            builder.AppendLine("\tsim.results_csv_export_ex(selection,attributeFilterArray,WSApplication.results_folder)");
            builder.AppendLine("end");
            builder.AppendLine();
            builder.AppendLine("end");

            return builder.ToString();
        }

        /// <summary>
        /// Within one model group, deletes each named run and the Rainfall, Level, Inflow and
        /// MySelection objects that the execution script creates with the run name as prefix.
        /// Missing objects are skipped by the nil check.
        /// </summary>
        public static string BuildDeleteRunScript(string modelGroup, List<string> runNames)
        {
            var builder = new StringBuilder();
            builder.AppendLine($"db=WSApplication.open nil,false");
            builder.AppendLine($"model_group = db.model_object 'MODG~{EscapeRubyString(modelGroup)}'");
            foreach (var runName in runNames)
            {
                builder.AppendLine(DeleteModelChildObject(runName, ICMObjectType.Run));
                builder.AppendLine(DeleteModelChildObject($"{runName}Rainfall", ICMObjectType.RainFall));
                builder.AppendLine(DeleteModelChildObject($"{runName}Level", ICMObjectType.Level));
                builder.AppendLine(DeleteModelChildObject($"{runName}Inflow", ICMObjectType.Inflow));
                builder.AppendLine(DeleteModelChildObject($"{runName}MySelection", ICMObjectType.SelectionList));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Writes the name of every Run found one level under the database's root objects into the
        /// ResultRunListFile beside the script, one per line. Runs nested deeper are not listed.
        /// </summary>
        public static string BuildListRunScript()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"db=WSApplication.open nil,false");
            builder.AppendLine("current_directory = File.dirname(__FILE__)");
            builder.AppendLine($"runList = File.join(current_directory, '{ICMRunFiles.ResultRunListFile}')");
            builder.AppendLine($"result = File.open(runList, 'w') do | line |");
            builder.AppendLine(" db.root_model_objects.each do | o |");
            builder.AppendLine(" o.children.each do | c |");
            builder.AppendLine("if (c.type == 'Run')");
            builder.AppendLine("      line.puts c.name");
            builder.AppendLine("      end");
            builder.AppendLine("    end");
            builder.AppendLine("  end");
            builder.AppendLine("end");
            return builder.ToString();
        }

        /// <summary>
        /// Returns a fragment that uses a model_group variable, so that variable must already be
        /// defined earlier in the script, as BuildDeleteRunScript does.
        /// </summary>
        public static string DeleteModelChildObject(string objectName, string type)
        {
            var builder = new StringBuilder();
            builder.AppendLine($"child_object = model_group.find_child_model_object '{EscapeRubyString(type)}','{EscapeRubyString(objectName)}'");
            builder.AppendLine("if (!child_object.nil?)");
            builder.AppendLine(" child_object.delete");
            builder.AppendLine("end");
            return builder.ToString();
        }

        /// <summary>
        /// Backslashes are escaped before quotes so that the backslashes added for quotes are not
        /// doubled: a'b becomes a\'b and a\b becomes a\\b. Null becomes an empty string.
        /// </summary>
        private static string EscapeRubyString(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// The generated script writes 'true' or 'false' into CheckExistenceResult beside the
        /// script, depending on whether the model group has a child with that type and name.
        /// </summary>
        public static string BuildVerificationScript(string modelGroup, string objectName, string type)
        {
            var builder = new StringBuilder();
            builder.AppendLine($"db=WSApplication.open nil,false");
            builder.AppendLine($"modelGroup = db.model_object 'MODG~{EscapeRubyString(modelGroup)}'");
            builder.AppendLine($"modelObject = modelGroup.find_child_model_object '{EscapeRubyString(type)}','{EscapeRubyString(objectName)}'");
            builder.AppendLine("current_directory = File.dirname(__FILE__)");
            builder.AppendLine($"checkExistenceResult = File.join(current_directory, '{ICMRunFiles.CheckExistenceResult}')");
            builder.AppendLine($"result = File.open(checkExistenceResult, 'w') do | line |");
            builder.AppendLine("if(!modelObject.nil?)");
            builder.AppendLine("line.puts 'true'");
            builder.AppendLine("else");
            builder.AppendLine("line.puts 'false'");
            builder.AppendLine("end");
            builder.AppendLine("end");
            return builder.ToString();
        }

        /// <summary>
        /// Splits types by whether the enum name starts with Node or Link and always emits both
        /// groups, even an empty one. With one node type whose parser name is x and no link types,
        /// the result is attributeFilterArray = [[ "Node",["x"]],[ "Link",[]]], with no line break
        /// at the end.
        /// </summary>
        public static string AddResultFilter(List<ICMResultType> types)
        {
            var nodeAttributeList = types.Where(type => type.ToString().StartsWith("Node"));
            var linkAttributeList = types.Where(type => type.ToString().StartsWith("Link"));

            var nodeList = string.Join(", ", nodeAttributeList.Select(item => "\"" + ICMResultTypeParser.ToString(item) + "\""));
            nodeList = string.Concat("[", nodeList, "]");
            nodeList = string.Concat("[ \"Node\"", ",", nodeList, "]");
            var linkList = string.Join(", ", linkAttributeList.Select(item => "\"" + ICMResultTypeParser.ToString(item) + "\""));
            linkList = string.Concat("[", linkList, "]");
            linkList = string.Concat("[ \"Link\"", ",", linkList, "]");
            var attributeList = string.Concat("[", nodeList, ",", linkList, "]");
            return $"attributeFilterArray = {attributeList}";
        }

        /// <summary>
        /// The generated script writes the application's working folder joined with the database
        /// GUID into the workingFolderPath file beside the script.
        /// </summary>
        public static string BuildGetWorkingFolderScript()
        {
            var builder = new StringBuilder();
            builder.AppendLine("# get current directory");
            builder.AppendLine("current_directory = File.dirname(__FILE__)");
            builder.AppendLine($"result_file_path = File.join(current_directory, '{ICMRunFiles.workingFolderPath}')");
            builder.AppendLine("# get current working folder for ICM application");
            builder.AppendLine("db=WSApplication.open nil,false");
            builder.AppendLine("guid_db = db.guid");
            builder.AppendLine("working_folder = WSApplication.working_folder");
            builder.AppendLine("tempory_file_folder = File.join(working_folder, guid_db)");
            builder.AppendLine($"File.open(result_file_path, 'w') do | line |");
            builder.AppendLine("line.puts tempory_file_folder");
            builder.AppendLine("end");
            return builder.ToString();

        }
        #region ExportResultParameters

        /// <summary>
        /// Unlike AddResultFilter, this classifies types by ICMResultTypeParser.ObjectType, drops
        /// types that are neither Node nor Link, and leaves out an empty group. It returns an empty
        /// string when no type is left. With node x and link y the array line is
        /// [["Node",["x"]],["Link",["y"]]].
        /// </summary>
        public static string BuildExportResultList(List<ICMResultType> typesToExport)
        {
            var nodeResultTypes = typesToExport.Where(t => ICMResultTypeParser.ObjectType(t) == "Node").ToList();
            var linkResultTypes = typesToExport.Where(t => ICMResultTypeParser.ObjectType(t) == "Link").ToList();
            if (nodeResultTypes.Count == 0 && linkResultTypes.Count == 0)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            builder.AppendLine("# Define the attributes filter for your exporting of result (like ds_depth,flooddepth)");
            builder.AppendLine("attributeFilterArray = Array.new");
            builder.AppendLine("attributeFilterArray = [");
            if (nodeResultTypes.Count != 0)
            {
                var nodeList = string.Join(", ", nodeResultTypes.Select(item => "\"" + ICMResultTypeParser.ToString(item) + "\""));
                builder.Append("[\"Node\",[" + nodeList + "]],");
            }

            if (linkResultTypes.Count != 0)
            {
                var linkList = string.Join(", ", linkResultTypes.Select(item => "\"" + ICMResultTypeParser.ToString(item) + "\""));
                builder.Append("[\"Link\",[" + linkList + "]]");
            }
            builder.Append("]");
            builder.AppendLine();
            return builder.ToString();
        }
        #endregion
    }
}
