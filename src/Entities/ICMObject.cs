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
            var separator = new[] { "," };
            var charactersToTrimEnd = new[] { ';' };
            // Only trailing semicolons are stripped from the whole line before it is split; the
            // quotes of a first or last field are kept so that field is joined like any other.
            var fields = line.TrimEnd(charactersToTrimEnd).Split(separator, StringSplitOptions.None);
            var quotedField = string.Empty;
            foreach (var field in fields)
            {
                // While a quoted field is open, the pieces that follow are collected until one
                // ends with a quote.
                if (!string.IsNullOrWhiteSpace(quotedField))
                {
                    if (field.EndsWith("\""))
                    {
                        var joinedField = quotedField + "," + field;
                        // The joined field loses its first and last character, which are the
                        // surrounding quotes.
                        result.Add(joinedField.Substring(1, joinedField.Length - 2));
                        quotedField = string.Empty;
                    }
                    quotedField = (string.IsNullOrWhiteSpace(quotedField)) ? quotedField : quotedField + "," + field;
                }
                else if (field.StartsWith("\"") && field.EndsWith("\"")) result.Add(field);
                else if(field.StartsWith("\""))
                    quotedField = field;
                else result.Add(field);
            }

            return result.ToArray();
        }
    }
}
