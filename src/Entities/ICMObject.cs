using System;
using System.Collections.Generic;

namespace FendaVia.ICM.Entities
{
    public abstract class ICMObject
    {
        public string NameId { get; set; }

        /// <summary>
        /// Splits one comma-separated record and joins back any quoted fields that contain commas.
        /// </summary>
        internal static string[] ConvertLineToString(string line)
        {
            var result = new List<string>();
            var doubleSplitFormat = new[] { "," };
            var charactersToTrimEnd = new[] { ';' };
            // Only trailing semicolons are stripped from the whole line before it is split; the
            // quotes of a first or last field are kept so that field is joined like any other.
            var stringdoubleArray = line.TrimEnd(charactersToTrimEnd).Split(doubleSplitFormat, StringSplitOptions.None);
            var doubleQuotes = string.Empty;
            foreach (var s in stringdoubleArray)
            {
                // While a quoted field is open, the pieces that follow are collected until one
                // ends with a quote.
                if (!string.IsNullOrWhiteSpace(doubleQuotes))
                {
                    if (s.EndsWith("\""))
                    {
                        var temp = doubleQuotes + "," + s;
                        // The joined field loses its first and last character, which are the
                        // surrounding quotes.
                        result.Add(temp.Substring(1, temp.Length - 2));
                        doubleQuotes = string.Empty;
                    }
                    doubleQuotes = (string.IsNullOrWhiteSpace(doubleQuotes)) ? doubleQuotes : doubleQuotes + "," + s;
                }
                else if (s.StartsWith("\"") && s.EndsWith("\"")) result.Add(s);
                else if(s.StartsWith("\""))
                    doubleQuotes = s;
                else result.Add(s);
            }

            return result.ToArray();
        }
    }
}
