/*
 * Binds a CSV column header to a property of an ICMObject and writes text cells into that
 * property. A HeaderIndex is built from a header name and a property-access lambda. It later
 * receives the column position in Index, and Process then converts one cell string to the
 * property's type and assigns it on an instance. Supported targets are string, double,
 * Dictionary<double, double>, LinkType and NodeType, each optionally nullable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using FendaVia.ICM.Entities;

namespace FendaVia.ICM
{
    public class HeaderIndex<TObject> where TObject : ICMObject
    {
        private HeaderIndex(string header, PropertyInfo property)
        {
            this.Header = header;
            this.Property = property;
        }

        public string Header { get; private set; }

        /// <summary>
        /// Column position within the split header line; stays null until a matching header is
        /// found.
        /// </summary>
        public int? Index { get; set; }

        public PropertyInfo Property { get; private set; }

        public static HeaderIndex<TObject> CreateHeader<TProperty>(
           string header, Expression<Func<TObject, TProperty>> icmExpression)
        {
            return HeaderIndex<TObject>.CreateHeader<TObject, TProperty>(header, icmExpression);
        }

        public static HeaderIndex<TObject> CreateHeader<TObjectInstance, TProperty>(
            string header, Expression<Func<TObjectInstance, TProperty>> icmExpression)
            where TObjectInstance : TObject
        {
            // The lambda body must be a plain member access such as x => x.Name, otherwise
            // memberExpression is null and the next line throws. The property is looked up on
            // TObjectInstance, so a property declared only on a subtype can still be bound.
            var memberExpression = icmExpression.Body as MemberExpression;
            var propertyName = memberExpression.Member.Name;
            var property = typeof(TObjectInstance).GetProperty(propertyName);
            return new HeaderIndex<TObject>(header, property);
        }

        public void Process(TObject instance, string value)
        {
            // Empty or whitespace cells leave the property at whatever value it already holds.
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            var propertyType = this.Property.PropertyType;
            // Unwrapping Nullable<T> lets a double? property take the double branch below.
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
                var dictionary = this.ConvertToDictionary(value);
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

        private Dictionary<double, double> ConvertToDictionary(string input)
        {
            var result = new Dictionary<double, double>();
            // Pairs are expected as "{a,b,}" blocks: "{1,2,},{3,4,}" splits into "{1,2", ",{3,4"
            // and a trailing "", which RemoveAt drops, and any text after the last ",}" is
            // discarded the same way.
            var values = input.Split(new string[] { ",}" }, StringSplitOptions.None).ToList();
            values.RemoveAt(values.Count - 1);

            // Need to convert the set to a array
            var separator = new string[] { "," };
            foreach (var value in values)
            {
                // Stripping braces and dropping empty entries turns ",{3,4" into ["3", "4"], so
                // the example gives {1: 2, 3: 4}.
                var firstAndSecond = value.Replace("{", string.Empty).Replace("}", string.Empty).Split(separator, StringSplitOptions.RemoveEmptyEntries);
                var first = double.Parse(firstAndSecond[0], CultureInfo.InvariantCulture);
                var second = double.Parse(firstAndSecond[1], CultureInfo.InvariantCulture);

                // A repeated key makes Dictionary.Add throw ArgumentException.
                result.Add(first, second);
            }

            return result;
        }
    }
}
