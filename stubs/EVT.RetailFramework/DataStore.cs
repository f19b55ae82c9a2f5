// Stand-in for the maker's EVT.RetailFramework: the store, one DataSet read from and written to one XML file.
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;

namespace EVT.RetailFramework.DB
{
    internal static class DataStore
    {
        /// <summary>The appSettings key that names the store file, relative to the site root.</summary>
        internal const string PathSetting = "RetailStore";

        internal static readonly object Lock = new object();
        private static DataSet data;
        private static string path;

        internal static DataSet Data
        {
            get
            {
                lock (Lock)
                {
                    if (data == null)
                        Open();
                    return data;
                }
            }
        }

        private static void Open()
        {
            path = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationManager.AppSettings[PathSetting]);
            DataSet store = new DataSet("Retail");
            foreach (Type type in typeof(Entity).Assembly.GetTypes())
            {
                if (!type.IsAbstract && typeof(Entity).IsAssignableFrom(type))
                    store.Tables.Add(DBEntityMapper.GetMapper(type).CreateTable());
            }
            if (File.Exists(path))
                store.ReadXml(path, XmlReadMode.IgnoreSchema);
            store.AcceptChanges();
            data = store;
        }

        /// <summary>Writes the saves made so far to the file, unless a DataAccess scope holds them back.</summary>
        internal static void Saved()
        {
            if (!DataAccess.InScope)
                Write();
        }

        internal static void Write()
        {
            Data.AcceptChanges();
            Data.WriteXml(path);
        }

        internal static void Undo()
        {
            Data.RejectChanges();
        }
    }
}
