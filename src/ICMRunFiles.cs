/*
 * Fixed names for a run's input and output directories, its Ruby scripts, event data files and
 * result text files. WriteRTCFile combines InputFilesDirectory and RTCFile to place the generated
 * control file.
 */
namespace FendaVia.ICM
{
    public class ICMRunFiles
    {
        public const string ResultDirectory = "Output";
        public const string InputFilesDirectory = "Input";
        public const string RunSimRubyFile = "Run.rb";
        public const string LevelFile = "Level.lev";
        public const string InflowFile = "Inflow.qin";
        public const string WasteWaterFile = "WasteWater.wwg";
        public const string RainFile = "Rain.red";
        public const string RTCFile = "run.rtc";
        public const string DeleteRunRubyFile = "Delete.rb";
        public const string RunListFile = "ListRun.rb";
        public const string ResultRunListFile = "ResultRunList.txt";
        public const string CheckExistenceFile = "CheckExistenceObject.rb";
        public const string CheckExistenceResult = "CheckExistenceResult.txt";
        public const string SimStatus = "SimStatus.txt";
        public const string getWorkingFolder = "getWorkingFolder.rb";
        public const string workingFolderPath = "workingFolderPath.txt";
    }
}
