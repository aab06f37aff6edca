using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FendaVia.ICM.Results
{
  /// <summary>
  /// This class was supposed to be developped for a webservice
  /// </summary>
  public class ResultsReader
  {
		/// <summary>
		/// Get the list of selected Runs
		/// </summary>
		/// <param name="fileName">path of the file containning list of runs</param>
		/// <returns>A list of selected run</returns>
    public static List<string> GetRunList(string fileName)
		{
			List<string> runList = new List<string>();
			if (File.Exists(fileName))
			{
				runList = File.ReadAllLines(fileName).ToList();
			}
			else
			{
				throw new FileNotFoundException(fileName);
			}
			return runList;
		}

    /// <summary>
    /// check if a file exists
    /// </summary>
    /// <param name="fileName">path of file</param>
    /// <returns>if all geometry objects have been discovered by the driver and thus an absolute path exists in the X_RUNFLG.txt, returns true</returns>
		public static bool CheckExistence(string fileName)
    {
			string stringExistence = string.Empty;
			if (File.Exists(fileName))
      {
				// Only trailing newline characters are trimmed; the comparison below is
				// case-sensitive, so "True" or trailing spaces give false.
				stringExistence = File.ReadAllText(fileName).TrimEnd(System.Environment.NewLine.ToCharArray());
			}
      else
			{
				throw new FileNotFoundException(fileName);
			}

      return stringExistence == "true";
    }

    /// <summary>
    /// check the simulation result status
    /// </summary>
    /// <param name="fileName">path of sim status file</param>
    /// <returns>simulation status written in the file by the driver</returns>
    public static ICMSimStatus CheckSimStatus(string fileName)
    {
      ICMSimStatus simStatus = ICMSimStatus.None;
      if (File.Exists(fileName))
      {
        string simStatusStr = File.ReadAllText(fileName)
                  .TrimEnd(System.Environment.NewLine.ToCharArray());
        // Enum.Parse is case-sensitive here and throws ArgumentException on text that names no
        // ICMSimStatus member.
        simStatus = (ICMSimStatus)Enum.Parse(typeof(ICMSimStatus), simStatusStr);
      }
      else
      {
        throw new FileNotFoundException(fileName);
      }

      return simStatus;
    }

    /// <summary>
    /// read the result folder of simulation
    /// </summary>
    /// <param name="fileName">absolute path of the file where the result folder is written</param>
    /// <returns>result sub folder path</returns>
		public static string getWorkingFolder(string fileName)
    {
			string workingFolder = string.Empty;
			if (File.Exists(fileName))
			{
				workingFolder = File.ReadAllText(fileName).TrimEnd(System.Environment.NewLine.ToCharArray());
			}
			else
			{
				throw new FileNotFoundException(fileName);
			}
			return workingFolder;
    }

		/// <summary>
		/// Read the csv result file
		/// </summary>
		/// <param name="fileName">path of result file</param>
		/// <param name="type">type of result selected</param>
		/// <param name="filter">sublist of result following user's selection</param>
		/// <returns>Object result containning "sampling date - offset - value"</returns>
    public static ObjectResult[] ProcessFile(string fileName, ICMResultType type, string[] filter)
    {
			List<ObjectResult> items = new List<ObjectResult>();
			if (File.Exists(fileName))
      {
        string[] separator = { "," };

        // The whole file is loaded into memory; an empty file gives no lines and returns an empty
        // array.
        string[] lines = File.ReadLines(fileName).ToArray();
        if (lines != null && lines.Length > 0)
        {
          // The split is a plain comma split with no quote handling, so an id containing a comma
          // shifts every later column.
          string[] headers = lines[0].Split(separator, StringSplitOptions.None);
					int headerLength = headers.Length;
          List<int> indexList = new List<int>();

					//read header element
          for (int index = 2; index < headers.Length; index++)
					{
						var id = headers[index];
						ObjectResult item = new ObjectResult(id, type);
						// Only columns from index 2 whose header is in filter are kept; a null
						// filter throws. Duplicate header ids each become a separate ObjectResult.
						if (filter.Contains(id))
						{
							items.Add(item);
							// indexList and items are filled in the same order, so the n-th kept
							// column feeds the n-th item below.
							indexList.Add(index);
						}
					}

					//read value element
          foreach (string line in lines.Skip(1))
          {
            string[] values = line.Split(separator, StringSplitOptions.None);
						int valueLength = values.Length;
						// Every data row must have exactly as many columns as the header,
						// including trailing empty ones.
						if (headerLength != valueLength)
						{
							throw new NotSupportedException("Error occurs when reading result file :" + fileName + ", number of header column does not match the number of values column!");
						}
						//first two values in file should not be empty
						if (string.IsNullOrEmpty(values[0]) || string.IsNullOrEmpty(values[1]))
						{
							throw new NotSupportedException("Error occurs when reading result file :" + fileName + ", date or offset value doesn't exist!");
						}
						DateTime date = ParseRequestDate(values[0]);
						// NumberStyles.None rejects signs, so a negative offset throws
						// FormatException.
						int offset = int.Parse(values[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture);

            int iteratorObject = 0;
						//get result objectID 
            foreach (int index in indexList)
            {
							// Relies on items and indexList staying aligned; iteratorObject walks
							// both together.
							var item = items[iteratorObject];
							if (string.IsNullOrEmpty(values[index]))
							{
								throw new NotSupportedException("Error occurs when reading result file :" + fileName + ", no result value for some node or link!");
							}
							// Values use invariant culture, while the date in column 0 uses the
							// current culture.
							double value = double.Parse(values[index].Trim(), CultureInfo.InvariantCulture);

							ResultLine resultLine = new ResultLine(date, offset, value);
							item.Samples.Add(resultLine);
              iteratorObject++;
            }
          }
        }
      }
      else
			{
				throw new FileNotFoundException(fileName);
			}
			return items.ToArray();
    }

    /// <summary>
    /// /// convert date string to datetime object，using specific culture format
    /// </summary>
    /// <param name="dateValue">date representation string value</param>
    /// <returns>datetime object</returns>
    public static DateTime ParseRequestDate(string dateValue)
    {
      DateTime result;
      // The result depends on the machine culture: "03/04/2020" is 4 March under en-US and 3 April
      // under fr-FR.
      if (DateTime.TryParse(dateValue, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out result))
        return result;

      throw new NotSupportedException("Current date :" + dateValue + " can not be parsed under current culture :" + CultureInfo.CurrentCulture.ToString() + ", please check!");
        
    }
  }
}
