/*
 * Turns grouped time series into the fixed-width text input files for a run and writes them into
 * the run's input folder. InitializeInputData merges all series that share an Id into one summed
 * series on a common time grid. WriteInputFiles then picks the file name and the builder from the
 * InputType: QIN and LEV share one layout, and RED adds a version line and converts each value to
 * an hourly rate. Both builders read the Time, TimeStep and per-object Datas that
 * InitializeInputData sets, and they require every object to hold the same number of values.
 */
using FendaVia.ICM.Execution;
using FendaVia.ICM.Web;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace FendaVia.ICM
{
    public static class InputFileHelper
    {
        /// <summary>
        /// Builds an InputData of the given type from raw samples. A null inputs array gives an
        /// InputData with no objects, with Time and TimeStep left unset. WriteInputFiles writes
        /// nothing for such an InputData because it checks Datas.Count first.
        /// </summary>
        public static InputData InitializeInputData(ObjectSample[] inputs, InputType type, DateTime startTime, TimeSpan timeStep, DateTime endTime)
        {
            var inputData = new InputData(type);
            if (inputs != null)
            {
                // Grouping by Id sums all entries for one object into a single series. For
                // example, two entries with the same Id, each worth 2.0 at some step, give 4.0 at
                // that step.
                var groupedInputs = inputs.GroupBy(e => e.Id).Select(input => new { Id = input.Key, Samples = input.Select(data => data.Samples) });

                inputData.Time = startTime;
                inputData.TimeStep = timeStep;
                // The resampling end is one step past endTime. The zero series and every data
                // series use this same end, so their indexes line up.
                var resampleEnd = endTime + timeStep;
                // foreach input create the values
                foreach (var groupedInput in groupedInputs)
                {
                    ICMSample sample = new ICMSample(groupedInput.Id);
                    // The resampled single zero sample seeds the sums, and its count sets how many
                    // values every object gets.
                    var zeroSamples = SampleHelper.ResampleData(startTime, resampleEnd, new Sample[] { new Sample { Time = startTime, Value = 0.0 } }, timeStep);
                    var valuesTotal = zeroSamples.Select(resampled => resampled.Value).ToList();

                    foreach (var samples in groupedInput.Samples)
                    {
                        Sample[] datasResampled;
                        // Rain inputs go through ResampleRainData and every other type goes
                        // through ResampleData, both with the same range and step.
                        switch (type)
                        {
                            case InputType.RED:
                                datasResampled = SampleHelper.ResampleRainData(startTime, resampleEnd, samples, inputData.TimeStep);
                                break;
                            default:
                                datasResampled = SampleHelper.ResampleData(startTime, resampleEnd, samples, inputData.TimeStep);
                                break;
                        }
                        // Values are added by index up to the accumulator's length, so each
                        // resampled series must have at least that many entries.
                        for (int i = 0; i < valuesTotal.Count; i++)
                        {
                            valuesTotal[i] += datasResampled[i].Value;
                        }
                    }
                    sample.Datas = valuesTotal;
                    inputData.Datas.Add(sample);
                }
            }

            return inputData;
        }

        /// <summary>
        /// Builds the QIN or LEV text in this order: a line holding 1, a header with start time,
        /// step in seconds and object count, one line per object Id, one line of fixed-width values
        /// per time index, and END. Every exception inside is rethrown as InvalidDataException with
        /// the original as inner exception, including First() on an empty Datas list and the count
        /// mismatch.
        /// </summary>
        public static string CreateICMFileQinOrLev(InputData inputData)
        {
            try
            {
                StringBuilder icmFile = new StringBuilder();
                int numberElement = inputData.Datas.First().Datas.Count;
                // check all sample have the same number of elements
                if (inputData.Datas.Count(e => e.Datas.Count == numberElement) != inputData.Datas.Count)
                {
                    throw new InvalidDataException($"One or more elements haven't got the expected number of elements : {numberElement}");
                }

                icmFile.AppendLine("    1");
                // The time is written as day, month, four-digit year, hour, minute and second with
                // no separators, always 14 digits.
                var time = inputData.Time.ToString("ddMMyyyyHHmmss");
                // The seconds text is left-padded to a total width of 5 minus its own length. For
                // 60 this gives " 60", while a three-digit value such as 300 stays unpadded.
                var timestepsecond = $"{inputData.TimeStep.TotalSeconds}".PadLeft(5 - inputData.TimeStep.TotalSeconds.ToString().Length);
                icmFile.AppendLine($"    1 {time}  {timestepsecond}   {inputData.Datas.Count}    0");
                foreach (var sample in inputData.Datas)
                {
                    // Object Ids are listed in the same order as the value columns below, since
                    // both follow inputData.Datas.
                    icmFile.AppendLine($"            {sample.ObjectId}");
                }
                // Row i holds the i-th value of every object side by side, with no separator
                // between the 8-character fields.
                for (int i = 0; i < numberElement; i++)
                {
                    var stringLine = string.Empty;
                    foreach (var sample in inputData.Datas)
                    {
                        // F10 with the invariant culture gives ten decimals and no group
                        // separators. Keeping the first 8 characters gives every value a fixed
                        // 8-column field. For example, 1.5 becomes "1.500000" and 1234.5 becomes
                        // "1234.500".
                        var convertedValue = sample.Datas[i].ToString("F10", CultureInfo.InvariantCulture);
                        stringLine += convertedValue.Substring(0, 8);
                    }
                    icmFile.AppendLine(stringLine);
                }
                icmFile.AppendLine("END");

                return icmFile.ToString();
            }
            catch (Exception ex)
            {
                throw new InvalidDataException($"Can't create the file : {ex.Message}", ex);
            }

        }

        /// <summary>
        /// Builds the rain file in the QIN/LEV layout plus a version line, a blank line after the
        /// header, and two blank lines after each object Id. A zero TimeStep is rejected before the
        /// try block, so it surfaces as InvalidOperationException rather than being wrapped.
        /// </summary>
        public static string CreateICMFileRED(InputData inputData)
        {
            if (inputData.TimeStep == TimeSpan.Zero)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, ICMResources.TimeStepForInputNotValide));
            }
            // The ratio is the number of steps per hour, used to turn per-step values into hourly
            // rates. With a 300-second step the ratio is 12.
            var ratio = (TimeSpan.FromHours(1).TotalSeconds / inputData.TimeStep.TotalSeconds);
            try
            {
                StringBuilder icmFile = new StringBuilder();
                int numberElement = inputData.Datas.First().Datas.Count;
                // check all sample have the same number of elements
                if (inputData.Datas.Count(e => e.Datas.Count == numberElement) != inputData.Datas.Count)
                {
                    throw new InvalidDataException(string.Format(CultureInfo.CurrentCulture, ICMResources.InputNotHaveSameNumberElement, numberElement));
                }
                icmFile.AppendLine("!Version=2,type=RED,encoding=UTF8");
                icmFile.AppendLine("    1");

                var time = inputData.Time.ToString("ddMMyyyyHHmmss");
                var timestepsecond = $"{inputData.TimeStep.TotalSeconds}".PadLeft(5 - inputData.TimeStep.TotalSeconds.ToString().Length);
                icmFile.AppendLine($"    1 {time}  {timestepsecond}    {inputData.Datas.Count}");
                icmFile.AppendLine(string.Empty);
                foreach (var sample in inputData.Datas)
                {
                    icmFile.AppendLine(sample.ObjectId);
                    icmFile.AppendLine(string.Empty);
                    icmFile.AppendLine(string.Empty);
                }
                // This drops the last character of the builder, which is the last character of the
                // line break after the final object's second blank line, before the value rows are
                // appended.
                icmFile.Remove(icmFile.Length - 1, 1);

                for (int i = 0; i < numberElement; i++)
                {
                    var stringLine = string.Empty;
                    foreach (var sample in inputData.Datas)
                    {
                        // Each value is scaled by the ratio before being cut to the 8-column
                        // field. For example, 0.25 at ratio 12 becomes "3.000000".
                        var rainfallResult = sample.Datas[i] * ratio;
                        var convertedValue = rainfallResult.ToString("F10", CultureInfo.InvariantCulture);
                        stringLine += convertedValue.Substring(0, 8);
                    }
                    icmFile.AppendLine(stringLine);
                }
                icmFile.AppendLine("END");

                return icmFile.ToString();
            }
            catch (Exception ex)
            {
                // Every failure in this block comes out as an InvalidDataException that keeps the
                // original exception, as in CreateICMFileQinOrLev.
                throw new InvalidDataException($"Can't create the file : {ex.Message}", ex);
            }

        }

        /// <summary>
        /// Writes the file for input.InputType into the input subfolder of runDirectory. A null
        /// input or one with no objects writes nothing. Any InputType other than QIN, LEV or RED
        /// leaves the content null and ends in NotSupportedException. Exceptions from the builders
        /// propagate unchanged.
        /// </summary>
        public static void WriteInputFiles(string runDirectory, InputData input)
        {
            // write new files
            if (input?.Datas.Count > 0)
            {
                string filename = string.Empty;
                string fileContent = null;
                switch (input.InputType)
                {
                    case InputType.QIN:
                        filename = ICMRunFiles.InflowFile;
                        fileContent = InputFileHelper.CreateICMFileQinOrLev(input);
                        break;
                    case InputType.LEV:
                        filename = ICMRunFiles.LevelFile;
                        fileContent = InputFileHelper.CreateICMFileQinOrLev(input);
                        break;
                    case InputType.RED:
                        filename = ICMRunFiles.RainFile;
                        fileContent = InputFileHelper.CreateICMFileRED(input);
                        break;
                }
                // With an unmatched type the file name is empty and Path.Combine returns the
                // folder path. The check below therefore fails on the null content, not on the
                // path.
                var file = Path.Combine(runDirectory, ICMRunFiles.InputFilesDirectory, filename);
                if (!string.IsNullOrWhiteSpace(file) && !string.IsNullOrWhiteSpace(fileContent))
                {
                    File.WriteAllText(file, fileContent);
                }
                else
                {
                    throw new NotSupportedException(string.Format(ICMResources.ContentEmpty, file));
                }
            }
        }
    }
}
