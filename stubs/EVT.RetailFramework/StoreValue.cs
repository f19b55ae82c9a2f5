// Stand-in for the maker's EVT.RetailFramework: how property values are kept in the store's columns.
using System;
using EVT.RetailFramework.BusinessTypes;

namespace EVT.RetailFramework.DB
{
    internal static class StoreValue
    {
        /// <summary>The column type that keeps a property type, or null where it is not stored.</summary>
        internal static Type StoredType(Type type)
        {
            if (type == typeof(BusinessId) || type.IsEnum)
                return typeof(int);
            if (typeof(BusinessString).IsAssignableFrom(type))
                return typeof(string);
            if (type == typeof(BusinessMoney))
                return typeof(decimal);
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                return type;
            return null;
        }

        /// <summary>The plain value of a property value; null stays null.</summary>
        internal static object ToStore(object value)
        {
            if (value is BusinessId)
                return ((BusinessId)value).Value;
            if (value is BusinessString)
                return (string)(BusinessString)value;
            if (value is BusinessMoney)
                return ((BusinessMoney)value).Value;
            if (value is Enum)
                return Convert.ToInt32(value);
            return value;
        }

        /// <summary>A stored value as a property of that type; a missing value gives the type's null value.</summary>
        internal static object FromStore(object value, Type type)
        {
            if (value == DBNull.Value)
                value = null;
            if (type == typeof(BusinessId))
                return new BusinessId(value == null ? 0 : (int)value);
            if (typeof(BusinessString).IsAssignableFrom(type))
                return Activator.CreateInstance(type, (string)value);
            if (type == typeof(BusinessMoney))
                return new BusinessMoney(value == null ? 0m : (decimal)value);
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            return value;
        }

        /// <summary>A value given to a search (a business value, a plain one, or text) in the column's type.</summary>
        internal static object ToColumn(object value, Type columnType)
        {
            value = ToStore(value);
            if (value == null || value.GetType() == columnType)
                return value;
            return Convert.ChangeType(value, columnType, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
