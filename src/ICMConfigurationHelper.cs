/*
 * Fluent builder that collects HeaderIndex bindings for one ICMObject type and resolves their
 * column positions from a CSV header line. Callers register headers, call GetIndexes with the
 * header row, then read the bindings back with GetHeaders to parse data rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FendaVia.ICM.Entities;

namespace FendaVia.ICM
{
    public class ICMConfigurationHelper<TObject> where TObject : ICMObject
    {
        private List<HeaderIndex<TObject>> headers;

        private ICMConfigurationHelper()
        {
            this.headers = new List<HeaderIndex<TObject>>();
        }

        public static ICMConfigurationHelper<TObject> Create()
        {
            return new ICMConfigurationHelper<TObject>();
        }

        public ICMConfigurationHelper<TObject> RegisterHeader<TProperty>(
            string headerName,
            Expression<Func<TObject, TProperty>> icmExpression)
        {
            return this.RegisterHeader<TObject, TProperty>(headerName, icmExpression);
        }

        public ICMConfigurationHelper<TObject> RegisterHeader<TObjectInstance, TProperty>(
            string headerName,
            Expression<Func<TObjectInstance, TProperty>> icmExpression)
             where TObjectInstance : TObject
        {
            var header = HeaderIndex<TObject>.CreateHeader<TObjectInstance, TProperty>(headerName, icmExpression);
            this.headers.Add(header);
            return this;
        }

        public ICMConfigurationHelper<TObject> GetIndexes(string headerLine)
        {
            var separator = new string[] { "," };
            var splitedHeader = headerLine.Split(separator, StringSplitOptions.None).ToList();

            foreach (var header in this.headers)
            {
                // Matching is exact and case-sensitive on untrimmed fields, and a duplicated
                // column name resolves to its first occurrence.
                var index = splitedHeader.IndexOf(header.Header);
                // Headers absent from the line keep their previous Index, or null if it was never
                // resolved.
                if (index >= 0)
                {
                    header.Index = index;
                }
            }

            return this;
        }

        public HeaderIndex<TObject>[] GetHeaders()
        {
            // The array is new but holds the same HeaderIndex objects, so their Index values stay
            // shared with this helper.
            return this.headers.ToArray();
        }
    }
}
