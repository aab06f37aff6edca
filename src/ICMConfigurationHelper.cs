using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FendaVia.ICM.Entities;

namespace FendaVia.ICM
{
    public class ICMConfigurationHelper<TProject> where TProject : ICMObject
    {
        private List<HeaderIndex<TProject>> headers;

        private ICMConfigurationHelper()
        {
            this.headers = new List<HeaderIndex<TProject>>();
        }

        public static ICMConfigurationHelper<TProject> Create()
        {
            return new ICMConfigurationHelper<TProject>();
        }

        public ICMConfigurationHelper<TProject> RegisterHeader<TPropertyI>(
            string headerName,
            Expression<Func<TProject, TPropertyI>> icmExpression)
        {
            return this.RegisterHeader<TProject, TPropertyI>(headerName, icmExpression);
        }

        public ICMConfigurationHelper<TProject> RegisterHeader<TProjectinstance, TPropertyI>(
            string headerName,
            Expression<Func<TProjectinstance, TPropertyI>> icmExpression)
             where TProjectinstance : TProject
        {
            var header = HeaderIndex<TProject>.CreateHeader<TProjectinstance, TPropertyI>(headerName, icmExpression);
            this.headers.Add(header);
            return this;
        }

        public ICMConfigurationHelper<TProject> GetIndexes(string headerLine)
        {
            var separator = new string[] { "," };
            var splitedHeader = headerLine.Split(separator, StringSplitOptions.None).ToList();

            foreach (var header in this.headers)
            {
                var index = splitedHeader.IndexOf(header.Header);
                if (index >= 0)
                {
                    header.Index = index;
                }
            }

            return this;
        }

        public HeaderIndex<TProject>[] GetHeaders()
        {
            return this.headers.ToArray();
        }
    }
}
