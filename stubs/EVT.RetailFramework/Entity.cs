// Stand-in for the maker's EVT.RetailFramework: the entity base, its collection and the DataSet helper.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;

namespace EVT.RetailFramework
{
    public abstract class Entity
    {
        public BusinessId Id { get; set; }

        /// <summary>Stamped on each save.</summary>
        public DateTime Updated { get; set; }

        public DBEntityMapper EntityMapper
        {
            get { return DBEntityMapper.GetMapper(GetType()); }
        }
    }

    public class EntityCollection : List<Entity>
    {
        public EntityCollection() { }

        public EntityCollection(IEnumerable collection)
        {
            foreach (Entity entity in collection)
                Add(entity);
        }
    }

    public static class EntitySupport
    {
        public static DataSet EntitiesToDataSet(IList entities, string[] propertyPaths)
        {
            return EntitiesToDataSet(entities, propertyPaths, propertyPaths);
        }

        /// <summary>
        /// One table, a column a dotted property path (named by the matching column name), a row an
        /// entity; business values are given as their plain values.
        /// </summary>
        public static DataSet EntitiesToDataSet(IList entities, string[] propertyPaths, string[] columnNames)
        {
            DataTable table = new DataTable("Entities");
            for (int i = 0; i < propertyPaths.Length; i++)
            {
                Type type = entities.Count > 0 ? PathType(entities[0].GetType(), propertyPaths[i]) : null;
                table.Columns.Add(columnNames[i], type ?? typeof(object));
            }
            foreach (object entity in entities)
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < propertyPaths.Length; i++)
                    row[i] = StoreValue.ToStore(PathValue(entity, propertyPaths[i])) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            DataSet data = new DataSet();
            data.Tables.Add(table);
            return data;
        }

        private static Type PathType(Type type, string path)
        {
            foreach (string name in path.Split('.'))
                type = Property(type, name).PropertyType;
            return StoreValue.StoredType(type);
        }

        private static object PathValue(object value, string path)
        {
            foreach (string name in path.Split('.'))
            {
                if (value == null)
                    return null;
                value = Property(value.GetType(), name).GetValue(value, null);
            }
            return value;
        }

        private static PropertyInfo Property(Type type, string name)
        {
            PropertyInfo property = type.GetProperty(name);
            if (property == null)
                throw new ArgumentException(type.Name + " has no property " + name);
            return property;
        }
    }
}
