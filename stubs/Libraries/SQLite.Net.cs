// Stand-in for SQLite.Net-PCL, which no registry serves: the members that the app calls,
// handed on to sqlite-net-pcl. sqlite-net-pcl sees a primary key only through its own
// attribute, so the key marked here is carried over as its implicit "Id" key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : SQLite.TableAttribute
    {
        public TableAttribute(string name) : base(name) { }
    }
}

namespace SQLite.Net
{
    public class SQLiteConnection
    {
        readonly SQLite.SQLiteConnection connection;

        public SQLiteConnection(string databasePath)
        {
            connection = new SQLite.SQLiteConnection(databasePath);
            // SQLite.Net turns a string Contains in a query into LIKE, which ignores the case of
            // ASCII letters; sqlite-net-pcl turns it into instr(), so instr() matches that way here.
            SQLitePCL.raw.sqlite3_create_function(connection.Handle, "instr", 2, SQLitePCL.raw.SQLITE_UTF8 | SQLitePCL.raw.SQLITE_DETERMINISTIC, null, InstrIgnoringCase);
        }

        /// <summary>
        /// Returns the 1-based position of the match after upper-casing ASCII letters, 0 if there
        /// is none, and NULL if either argument is NULL. For example, instr('Widget','DG') gives 3
        /// here, while SQLite's built-in instr gives 0.
        /// </summary>
        static void InstrIgnoringCase(SQLitePCL.sqlite3_context context, object userData, SQLitePCL.sqlite3_value[] args)
        {
            if (args.Any(a => SQLitePCL.raw.sqlite3_value_type(a) == SQLitePCL.raw.SQLITE_NULL))
            {
                SQLitePCL.raw.sqlite3_result_null(context);
                return;
            }
            var texts = args.Select(a => new string(SQLitePCL.raw.sqlite3_value_text(a).utf8_to_string().Select(c => c < 128 ? char.ToUpperInvariant(c) : c).ToArray())).ToArray();
            SQLitePCL.raw.sqlite3_result_int(context, texts[0].IndexOf(texts[1], StringComparison.Ordinal) + 1);
        }

        static SQLite.CreateFlags KeyFlags(Type type)
        {
            var key = type.GetRuntimeProperties().FirstOrDefault(p => p.IsDefined(typeof(Attributes.PrimaryKeyAttribute), true));
            if (key == null)
                return SQLite.CreateFlags.None;
            // SQLite.Net-PCL accepts [PrimaryKey] on a property of any name. This stub throws
            // unless that property is named Id.
            if (!string.Equals(key.Name, "Id", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(type.Name + ": the primary key must be named Id");
            return key.IsDefined(typeof(Attributes.AutoIncrementAttribute), true)
                ? SQLite.CreateFlags.ImplicitPK | SQLite.CreateFlags.AutoIncPK
                : SQLite.CreateFlags.ImplicitPK;
        }

        void Map(Type type) => connection.GetMapping(type, KeyFlags(type));

        public void CreateTable<T>() where T : new() => connection.CreateTable<T>(KeyFlags(typeof(T)));

        public void DropTable<T>() where T : new()
        {
            Map(typeof(T));
            connection.DropTable<T>();
        }

        public SQLite.TableQuery<T> Table<T>() where T : new()
        {
            Map(typeof(T));
            return connection.Table<T>();
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            Map(typeof(T));
            return connection.Query<T>(query, args);
        }

        public int Insert(object obj)
        {
            Map(obj.GetType());
            return connection.Insert(obj);
        }

        public int Update(object obj)
        {
            Map(obj.GetType());
            return connection.Update(obj);
        }

        public int Delete<T>(object primaryKey)
        {
            Map(typeof(T));
            return connection.Delete<T>(primaryKey);
        }
    }
}
