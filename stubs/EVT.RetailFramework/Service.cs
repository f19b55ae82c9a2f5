// Stand-in for the maker's EVT.RetailFramework: the entity factory over the store.
using System.Linq;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;

namespace EVT.RetailFramework.Service
{
    public class VSFFactory
    {
        /// <summary>The entity with that Id, or null.</summary>
        public T Load<T>(BusinessId id) where T : Entity
        {
            return BusinessId.NullId(id) ? null : Find<T>("Id", id);
        }

        public T CreateEntity<T>() where T : Entity, new()
        {
            return new T();
        }

        /// <summary>The first entity whose field holds the value, or null.</summary>
        public T Find<T>(string field, BusinessString value) where T : Entity
        {
            return Find<T>(field, (object)value);
        }

        private T Find<T>(string field, object value) where T : Entity
        {
            return DBEntityMapper.GetMapper<T>().Search(field, value, "Id").Cast<T>().FirstOrDefault();
        }
    }
}
