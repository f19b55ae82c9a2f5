// Stand-in for the maker's EVT.RetailFramework: the entity mapper over the store, the save scope and the loaders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.Entities;

namespace EVT.RetailFramework.DB
{
    public class DBEntityMapper
    {
        private class Column
        {
            public string Name;
            public Type Type;
            public Func<Entity, object> Get;
            public Action<Entity, object> Set;
        }

        private static readonly Dictionary<Type, DBEntityMapper> mappers = new Dictionary<Type, DBEntityMapper>();
        private readonly Type entityType;
        private readonly List<Column> columns = new List<Column>();

        private DBEntityMapper(Type entityType)
        {
            this.entityType = entityType;
            foreach (PropertyInfo property in entityType.GetProperties())
            {
                if (property.GetSetMethod() == null)
                    continue;
                if (property.PropertyType == typeof(Price) || property.PropertyType == typeof(Address))
                    AddParts(property);
                else if (StoreValue.StoredType(property.PropertyType) != null)
                    columns.Add(new Column
                    {
                        Name = property.Name,
                        Type = StoreValue.StoredType(property.PropertyType),
                        Get = e => StoreValue.ToStore(property.GetValue(e, null)),
                        Set = (e, v) => property.SetValue(e, StoreValue.FromStore(v, property.PropertyType), null),
                    });
            }
        }

        /// <summary>A Price or an Address is stored as one column for each of its own properties.</summary>
        private void AddParts(PropertyInfo owner)
        {
            foreach (PropertyInfo part in owner.PropertyType.GetProperties())
            {
                columns.Add(new Column
                {
                    Name = part.Name,
                    Type = StoreValue.StoredType(part.PropertyType),
                    Get = e =>
                    {
                        object value = owner.GetValue(e, null);
                        return value == null ? null : StoreValue.ToStore(part.GetValue(value, null));
                    },
                    Set = (e, v) =>
                    {
                        object value = owner.GetValue(e, null) ?? Activator.CreateInstance(owner.PropertyType);
                        part.SetValue(value, StoreValue.FromStore(v, part.PropertyType), null);
                        owner.SetValue(e, value, null);
                    },
                });
            }
        }

        public static DBEntityMapper GetMapper<T>() where T : Entity
        {
            return GetMapper(typeof(T));
        }

        internal static DBEntityMapper GetMapper(Type entityType)
        {
            lock (mappers)
            {
                DBEntityMapper mapper;
                if (!mappers.TryGetValue(entityType, out mapper))
                {
                    mapper = new DBEntityMapper(entityType);
                    mappers.Add(entityType, mapper);
                }
                return mapper;
            }
        }

        internal DataTable CreateTable()
        {
            DataTable table = new DataTable(entityType.Name);
            foreach (Column column in columns)
                table.Columns.Add(column.Name, column.Type);
            return table;
        }

        public ArrayList GetAll(string orderBy)
        {
            return Entities(Rows(null, null, orderBy));
        }

        public DataSet GetAll(string[] columnNames)
        {
            return ToDataSet(Rows(null, null, null), columnNames);
        }

        public DataSet GetDataSet(string[] columnNames, string orderBy)
        {
            return ToDataSet(Rows(null, null, orderBy), columnNames);
        }

        public ArrayList Search(string field, object value, string orderBy)
        {
            return Entities(Rows(field, value, orderBy));
        }

        public DataSet Search(string field, object value, string[] columnNames, string orderBy)
        {
            return ToDataSet(Rows(field, value, orderBy), columnNames);
        }

        /// <summary>One page of the matching entities: PageNum counts from 0.</summary>
        public ArrayList Search(DBEntityMapCriteria criteria)
        {
            return Entities(Rows(criteria.Field, criteria.Value, criteria.OrderBy)
                .Skip(criteria.PageNum * criteria.PageSize).Take(criteria.PageSize));
        }

        /// <summary>A new entity gets the next Id; each save stamps Updated.</summary>
        public void Save(Entity entity)
        {
            lock (DataStore.Lock)
            {
                DataTable table = DataStore.Data.Tables[entityType.Name];
                DataRow row = null;
                if (BusinessId.NullId(entity.Id))
                    entity.Id = new BusinessId(table.Rows.Cast<DataRow>()
                        .Select(r => r["Id"] is int ? (int)r["Id"] : 0).DefaultIfEmpty(0).Max() + 1);
                else
                    row = table.Rows.Cast<DataRow>().FirstOrDefault(r => Equals(r["Id"], entity.Id.Value));
                entity.Updated = DateTime.Now;
                if (row == null)
                {
                    row = table.NewRow();
                    table.Rows.Add(row);
                }
                foreach (Column column in columns)
                    row[column.Name] = column.Get(entity) ?? DBNull.Value;
                DataStore.Saved();
            }
        }

        /// <summary>The rows whose field holds the value (all rows for a null field), ordered by a column.</summary>
        internal List<DataRow> Rows(string field, object value, string orderBy)
        {
            lock (DataStore.Lock)
            {
                DataTable table = DataStore.Data.Tables[entityType.Name];
                IEnumerable<DataRow> rows = table.Rows.Cast<DataRow>();
                if (field != null)
                {
                    object key = StoreValue.ToColumn(value, table.Columns[field].DataType);
                    rows = rows.Where(r => Equals(r[field], key));
                }
                if (orderBy != null)
                    rows = rows.OrderBy(r => r[orderBy], Comparer<object>.Create(CompareValues));
                return rows.ToList();
            }
        }

        private static int CompareValues(object a, object b)
        {
            if (a == DBNull.Value || b == DBNull.Value)
                return (a == DBNull.Value ? 0 : 1) - (b == DBNull.Value ? 0 : 1);
            return Comparer.Default.Compare(a, b);
        }

        /// <summary>Reads the rows under the store's lock, so no save or undone scope changes them meanwhile.</summary>
        internal ArrayList Entities(IEnumerable<DataRow> rows)
        {
            ArrayList entities = new ArrayList();
            lock (DataStore.Lock)
            {
                foreach (DataRow row in rows)
                {
                    Entity entity = (Entity)Activator.CreateInstance(entityType);
                    foreach (Column column in columns)
                        column.Set(entity, row[column.Name]);
                    entities.Add(entity);
                }
            }
            return entities;
        }

        internal DataSet ToDataSet(IEnumerable<DataRow> rows, string[] columnNames)
        {
            DataTable source = DataStore.Data.Tables[entityType.Name];
            DataTable table = new DataTable(entityType.Name);
            foreach (string name in columnNames)
            {
                if (!source.Columns.Contains(name))
                    throw new ArgumentException(entityType.Name + " has no column " + name);
                table.Columns.Add(name, source.Columns[name].DataType);
            }
            lock (DataStore.Lock)
            {
                foreach (DataRow row in rows)
                    table.Rows.Add(columnNames.Select(name => row[name]).ToArray());
            }
            DataSet data = new DataSet();
            data.Tables.Add(table);
            return data;
        }
    }

    public class DBEntityMapCriteria
    {
        public DBEntityMapCriteria(DBEntityMapper mapper) { }

        public DBEntityMapCriteria(DBEntityMapper mapper, string field, object value, string orderBy)
        {
            Field = field;
            Value = value;
            OrderBy = orderBy;
        }

        internal string Field { get; private set; }
        internal object Value { get; private set; }
        internal string OrderBy { get; private set; }
        public int PageNum { get; set; }
        public int PageSize { get; set; }
    }

    public enum DbTransactionScope
    {
        Base,
    }

    /// <summary>
    /// Saves made inside the scope reach the file only at Complete(); disposed without it, they are
    /// undone. The scope holds the store for its thread until it is disposed.
    /// </summary>
    public sealed class DataAccess : IDisposable
    {
        [ThreadStatic]
        private static DataAccess current;
        private bool completed;

        public DataAccess(DbTransactionScope scope)
        {
            Monitor.Enter(DataStore.Lock);
            current = this;
        }

        internal static bool InScope
        {
            get { return current != null; }
        }

        public void Complete()
        {
            completed = true;
            DataStore.Write();
        }

        public void Dispose()
        {
            current = null;
            if (!completed)
                DataStore.Undo();
            Monitor.Exit(DataStore.Lock);
        }
    }

    public static class EntityContext<T> where T : Entity
    {
        public static T Load(BusinessId id)
        {
            return BusinessRegistry.Factory.Load<T>(id);
        }
    }

    public static class EntityContext2
    {
        public static T Load<T>(BusinessId id) where T : Entity
        {
            return BusinessRegistry.Factory.Load<T>(id);
        }
    }
}
