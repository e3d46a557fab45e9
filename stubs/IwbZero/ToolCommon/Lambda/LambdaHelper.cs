// Stand-in for the maker's framework (IwbZero), written from its callers: builds a filter expression from conditions, one EF Core can translate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Abp.Timing;
using Abp.UI;

namespace IwbZero.ToolCommon.Lambda
{
    public static class LambdaHelper
    {
        /// <summary>The condition as a predicate, or null when it has no field name, no value or names no property of T.</summary>
        public static Expression<Func<T, bool>> GetExp<T>(this LambdaObject obj) => GetExp<T>(new List<LambdaObject> { obj });

        /// <summary>All conditions joined with AND, or null when none of them filters.</summary>
        public static Expression<Func<T, bool>> GetExp<T>(this List<LambdaObject> list)
        {
            var parameter = Expression.Parameter(typeof(T), "a");
            Expression body = null;
            foreach (var obj in list ?? new List<LambdaObject>())
            {
                var condition = Condition(parameter, obj);
                if (condition != null) body = body == null ? condition : Expression.AndAlso(body, condition);
            }
            return body == null ? null : Expression.Lambda<Func<T, bool>>(body, parameter);
        }

        private static Expression Condition(ParameterExpression parameter, LambdaObject obj)
        {
            if (obj == null || string.IsNullOrWhiteSpace(obj.FieldName) || obj.FieldValue == null || obj.FieldValue as string == "") return null;
            Expression property = parameter;
            foreach (var name in obj.FieldName.Split('.'))
            {
                var info = property.Type.GetProperty(name.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (info == null) return null;
                property = Expression.Property(property, info);
            }
            var type = Nullable.GetUnderlyingType(property.Type) ?? property.Type;
            object value;
            try
            {
                value = ConvertTo(Read(obj.FieldValue, obj.FieldType), type);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                throw new UserFriendlyException($"查询条件【{obj.FieldName}】的值【{obj.FieldValue}】格式不正确！");
            }
            // Read through a closure-like member so EF Core sends the value as a parameter.
            var holder = Activator.CreateInstance(typeof(ValueHolder<>).MakeGenericType(property.Type), value);
            Expression constant = Expression.Property(Expression.Constant(holder), "Value");
            if (type == typeof(string)) return TextCondition(property, constant, obj.ExpType);
            try
            {
                switch (obj.ExpType)
                {
                    case LambdaExpType.NotEqual: return Expression.NotEqual(property, constant);
                    case LambdaExpType.Greater: return Expression.GreaterThan(property, constant);
                    case LambdaExpType.GreaterOrEqual: return Expression.GreaterThanOrEqual(property, constant);
                    case LambdaExpType.Less: return Expression.LessThan(property, constant);
                    case LambdaExpType.LessOrEqual: return Expression.LessThanOrEqual(property, constant);
                    default: return Expression.Equal(property, constant);
                }
            }
            catch (InvalidOperationException)
            {
                throw new UserFriendlyException($"查询条件【{obj.FieldName}】不支持该比较方式！");
            }
        }

        private static Expression TextCondition(Expression property, Expression value, LambdaExpType expType)
        {
            var notNull = Expression.NotEqual(property, Expression.Constant(null, typeof(string)));
            Expression Call(string method) => Expression.AndAlso(notNull,
                Expression.Call(property, typeof(string).GetMethod(method, new[] { typeof(string) }), value));
            Expression Compare(Func<Expression, Expression, BinaryExpression> op) =>
                op(Expression.Call(typeof(string).GetMethod(nameof(string.Compare), new[] { typeof(string), typeof(string) }), property, value), Expression.Constant(0));
            switch (expType)
            {
                case LambdaExpType.Contains: return Call(nameof(string.Contains));
                case LambdaExpType.StartsWith: return Call(nameof(string.StartsWith));
                case LambdaExpType.EndsWith: return Call(nameof(string.EndsWith));
                case LambdaExpType.NotEqual: return Expression.NotEqual(property, value);
                case LambdaExpType.Greater: return Compare(Expression.GreaterThan);
                case LambdaExpType.GreaterOrEqual: return Compare(Expression.GreaterThanOrEqual);
                case LambdaExpType.Less: return Compare(Expression.LessThan);
                case LambdaExpType.LessOrEqual: return Compare(Expression.LessThanOrEqual);
                default: return Expression.Equal(property, value);
            }
        }

        /// <summary>Reads text as the declared field type; other values pass through.</summary>
        private static object Read(object value, LambdaFieldType fieldType)
        {
            if (!(value is string text)) return value;
            text = text.Trim();
            switch (fieldType)
            {
                case LambdaFieldType.Int: return int.Parse(text, CultureInfo.InvariantCulture);
                case LambdaFieldType.Long: return long.Parse(text, CultureInfo.InvariantCulture);
                case LambdaFieldType.Decimal: return decimal.Parse(text, CultureInfo.InvariantCulture);
                case LambdaFieldType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
                case LambdaFieldType.DateTime: return DateTime.Parse(text, CultureInfo.InvariantCulture);
                case LambdaFieldType.Bool: return ToBool(text);
                default: return (string)value;
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type.IsInstanceOfType(value)) return type == typeof(DateTime) ? Clock.Normalize((DateTime)value) : value;
            var text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            if (type == typeof(bool)) return ToBool(text);
            if (type == typeof(DateTime)) return Clock.Normalize(DateTime.Parse(text, CultureInfo.InvariantCulture));
            return Convert.ChangeType(value is string ? text : value, type, CultureInfo.InvariantCulture);
        }

        private static bool ToBool(string text)
        {
            switch (text.Trim().ToLowerInvariant())
            {
                case "1": case "true": case "yes": case "是": return true;
                case "0": case "false": case "no": case "否": return false;
                default: throw new FormatException();
            }
        }

        private class ValueHolder<TValue>
        {
            public ValueHolder(TValue value) { Value = value; }
            public TValue Value { get; }
        }
    }
}
