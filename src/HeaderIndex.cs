using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using FendaVia.ICM.Entities;

namespace FendaVia.ICM
{
    public class HeaderIndex<TProject> where TProject : ICMObject
    {
        private HeaderIndex(string header, PropertyInfo property)
        {
            this.Header = header;
            this.Property = property;
        }

        public string Header { get; private set; }

        public int? Index { get; set; }

        public PropertyInfo Property { get; private set; }

        public static HeaderIndex<TProject> CreateHeader<TPropertyI>(
           string header, Expression<Func<TProject, TPropertyI>> icmExpression)
        {
            return HeaderIndex<TProject>.CreateHeader<TProject, TPropertyI>(header, icmExpression);
        }

        public static HeaderIndex<TProject> CreateHeader<TProjectInstance, TPropertyI>(
            string header, Expression<Func<TProjectInstance, TPropertyI>> icmExpression)
            where TProjectInstance : TProject
        {
            var memberExpression = icmExpression.Body as MemberExpression;
            var propertyName = memberExpression.Member.Name;
            var property = typeof(TProjectInstance).GetProperty(propertyName);
            return new HeaderIndex<TProject>(header, property);
        }

        public void Process(TProject instance, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            var propertyType = this.Property.PropertyType;
            propertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

            if (propertyType == typeof(string))
            {
                this.Property.SetValue(instance, value);
            }
            else if (propertyType == typeof(double))
            {
                var doubleValue = double.Parse(value, CultureInfo.InvariantCulture);
                this.Property.SetValue(instance, doubleValue);
            }
            else if (propertyType == typeof(Dictionary<double, double>))
            {
                var dictionary = this.ConvertToDoubleArray(value);
                this.Property.SetValue(instance, dictionary);
            }
            else if (propertyType == typeof(LinkType))
            {
                // is a enum
                this.Property.SetValue(instance, Enum.Parse(typeof(LinkType), value.ToUpper()));
            }
            else if (propertyType == typeof(NodeType))
            {
                // is a enum
                this.Property.SetValue(instance, Enum.Parse(typeof(NodeType), value.ToUpper()));
            }
            else
            {
                throw new NotSupportedException(string.Format(ICMResources.NotSupportedProperty, propertyType));
            }
        }

        private Dictionary<double, double> ConvertToDoubleArray(string input)
        {
            var result = new Dictionary<double, double>();
            var values = input.Split(new string[] { ",}" }, StringSplitOptions.None).ToList();
            values.RemoveAt(values.Count - 1);

            // Need to convert the set to a array
            var separator = new string[] { "," };
            foreach (var value in values)
            {
                var firstAndSecond = value.Replace("{", string.Empty).Replace("}", string.Empty).Split(separator, StringSplitOptions.RemoveEmptyEntries);
                var first = double.Parse(firstAndSecond[0], CultureInfo.InvariantCulture);
                var second = double.Parse(firstAndSecond[1], CultureInfo.InvariantCulture);

                result.Add(first, second);
            }

            return result;
        }
    }
}
