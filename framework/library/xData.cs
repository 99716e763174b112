/*
 * Generic MySQL access for the business types through reflection, with no SQL written per type.
 * Every call opens its own connection from the "central" or "local" connection string and closes
 * it before returning. Reads build SELECT * with optional equality filters and fill new objects by
 * matching column names to property names. Writes build INSERT, UPDATE and DELETE from the type's
 * properties, with values sent as parameters. Write failures and VerifyExists failures are logged
 * through exception.HandleException and reported as 0 or false. The readers and GetVersion let
 * exceptions reach the caller.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Reflection;
using MySqlConnector;

namespace framework_library
{
    //  Maps the framework_business types to their tables: oX is stored in prefix + X, one column a property
    public static class xData
    {
        /// <summary>
        /// The caller owns the open connection and must dispose it, as every method here does with
        /// using; a connection string name absent from configuration makes this throw.
        /// </summary>
        private static MySqlConnection openConnection(bool central)
        {
            MySqlConnection _connection = new MySqlConnection(ConfigurationManager.ConnectionStrings[central ? "central" : "local"].ConnectionString);
            _connection.Open();
            return _connection;
        }

        private static string tableName(Type type, string prefix)
        {
            // Drops only the first character: typeof(oSalesItem) with prefix "pal_" gives
            // "pal_SalesItem".
            return prefix + type.Name.Substring(1);
        }

        private static MySqlCommand criteriaCommand(string key, Type type, string fields, string values, string orderBy, string prefix, MySqlConnection connection)
        {
            MySqlCommand _command = new MySqlCommand("", connection);
            string _where = "";
            if (!string.IsNullOrEmpty(fields))
            {
                // fields and values are parallel comma lists. For example, "code,isActive" with
                // "A1,1" builds WHERE `code` = @p0 AND `isActive` = @p1. A value holding a comma
                // is split apart, and fewer values than fields throws IndexOutOfRangeException.
                string[] _fields = fields.Split(',');
                string[] _values = values.Split(',');
                for (int i = 0; i < _fields.Length; i++)
                {
                    _where += (i == 0 ? " WHERE " : " AND ") + "`" + _fields[i] + "` = @p" + i;
                    // Values are sent as strings, so MySQL converts them for the comparison with
                    // each column.
                    _command.Parameters.AddWithValue("@p" + i, _values[i]);
                }
            }
            // An empty orderBy falls back to key, so key must name a real column even when it is
            // only used for ordering.
            _command.CommandText = "SELECT * FROM `" + tableName(type, prefix) + "`" + _where + " ORDER BY " + (string.IsNullOrEmpty(orderBy) ? key : orderBy);
            return _command;
        }

        public static ArrayList GetTypedByCriteriaSpecific(string key, Type type, string fields, string values, string orderBy, string prefix, bool central = false)
        {
            ArrayList _list = new ArrayList();
            using (MySqlConnection _connection = openConnection(central))
            using (MySqlDataReader _reader = criteriaCommand(key, type, fields, values, orderBy, prefix, _connection).ExecuteReader())
            {
                while (_reader.Read())
                {
                    // type needs a public parameterless constructor.
                    object _item = Activator.CreateInstance(type);
                    for (int i = 0; i < _reader.FieldCount; i++)
                    {
                        // GetProperty matches names case-sensitively. A column with no matching
                        // property, or a NULL value, is skipped and leaves the property at its
                        // default, such as "" on oCustomer's strings.
                        PropertyInfo _property = type.GetProperty(_reader.GetName(i));
                        if (_property != null && !_reader.IsDBNull(i))
                            _property.SetValue(_item, Convert.ChangeType(_reader.GetValue(i), _property.PropertyType), null);
                    }
                    _list.Add(_item);
                }
            }
            return _list;
        }

        public static DataTable GetTypedByCriteriaSpecificTable(string key, Type type, string fields, string values, string orderBy, string prefix, bool central = false)
        {
            DataTable _table = new DataTable();
            using (MySqlConnection _connection = openConnection(central))
                new MySqlDataAdapter(criteriaCommand(key, type, fields, values, orderBy, prefix, _connection)).Fill(_table);
            return _table;
        }

        public static ArrayList GetTypedCollection(string key, Type type, string orderBy, string prefix, bool central)
        {
            // Empty fields skip the WHERE, so this returns every row, ordered by orderBy or else
            // by key.
            return GetTypedByCriteriaSpecific(key, type, "", "", orderBy, prefix, central);
        }

        public static DataTable GetCustomTypedTable(string sql)
        {
            DataTable _table = new DataTable();
            // Always the local database; sql runs exactly as given.
            using (MySqlConnection _connection = openConnection(false))
                new MySqlDataAdapter(sql, _connection).Fill(_table);
            return _table;
        }

        public static bool VerifyExists(string key, Type type, string fields, string values, string orderBy, string prefix)
        {
            try
            {
                // Any error, such as a missing table, also yields false, so false can mean either
                // no row or a failed query; this always reads the local database.
                return GetTypedByCriteriaSpecific(key, type, fields, values, orderBy, prefix).Count > 0;
            }
            catch (Exception error)
            {
                exception.HandleException("xData:", MethodBase.GetCurrentMethod().Name, error.Message, type.Name);
                return false;
            }
        }

        private static bool execute(MySqlCommand command, bool central)
        {
            try
            {
                using (MySqlConnection _connection = openConnection(central))
                {
                    // The command is bound to a fresh connection. The caller keeps the command
                    // object, so SaveTyped can read LastInsertedId from it after this returns.
                    command.Connection = _connection;
                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception error)
            {
                exception.HandleException("xData:", "execute", error.Message, command.CommandText);
                return false;
            }
        }

        public static int SaveTyped(string key, Type type, object obj, string prefix)
        {
            MySqlCommand _command = new MySqlCommand();
            string _columns = "", _values = "";
            foreach (PropertyInfo _property in type.GetProperties())
            {
                // The key property is skipped so the database assigns it, and every other public
                // property becomes a column that the table must have.
                if (_property.Name == key) continue;
                _columns += (_columns == "" ? "`" : ", `") + _property.Name + "`";
                _values += (_values == "" ? "@" : ", @") + _property.Name;
                _command.Parameters.AddWithValue("@" + _property.Name, _property.GetValue(obj, null));
            }
            // With key "recId", an oSalesItem gives INSERT INTO `pal_SalesItem` (`code`,
            // `description`, ...) VALUES (@code, @description, ...).
            _command.CommandText = "INSERT INTO `" + tableName(type, prefix) + "` (" + _columns + ") VALUES (" + _values + ")";
            // Returns the new auto-increment id, or 0 when execute caught a failure; always writes
            // to the local database.
            return execute(_command, false) ? (int)_command.LastInsertedId : 0;
        }

        public static bool UpdateTyped(string key, string keyValue, Type type, object obj, string prefix, bool central = false)
        {
            MySqlCommand _command = new MySqlCommand();
            string _set = "";
            foreach (PropertyInfo _property in type.GetProperties())
            {
                // Every non-key property is written, so an object filled only in part overwrites
                // the other columns with its defaults; the key property's own value is ignored and
                // keyValue picks the row.
                if (_property.Name == key) continue;
                _set += (_set == "" ? "`" : ", `") + _property.Name + "` = @" + _property.Name;
                _command.Parameters.AddWithValue("@" + _property.Name, _property.GetValue(obj, null));
            }
            _command.Parameters.AddWithValue("@keyValue", keyValue);
            _command.CommandText = "UPDATE `" + tableName(type, prefix) + "` SET " + _set + " WHERE `" + key + "` = @keyValue";
            // True even when no row matches keyValue, since execute returns false only when an
            // exception was thrown.
            return execute(_command, central);
        }

        public static bool DeleteTyped(string field, string value, Type type, string prefix)
        {
            // Deletes every row whose field equals value, not just one, in the local database
            // only; like UpdateTyped, it gives true when nothing matched.
            MySqlCommand _command = new MySqlCommand("DELETE FROM `" + tableName(type, prefix) + "` WHERE `" + field + "` = @value");
            _command.Parameters.AddWithValue("@value", value);
            return execute(_command, false);
        }

        public static bool RunCustomQuery(string sql, bool central)
        {
            // Reports only success, or a logged failure; no count of affected rows comes back.
            return execute(new MySqlCommand(sql), central);
        }

        //  The file of a release, for an active customer with that code and licence key
        public static byte[] GetVersion(string code, string licenceKey, string version, string fileName)
        {
            // Always the central database. A row comes back only when a customer matches code and
            // licenceKey with isActive = 1.
            using (MySqlConnection _connection = openConnection(true))
            {
                MySqlCommand _command = new MySqlCommand("SELECT F.fileData FROM pal_ReleaseFile F JOIN pal_Customer C ON C.code = @code AND C.licenceKey = @licenceKey AND C.isActive = 1 WHERE F.versionNo = @version AND F.fileName = @fileName LIMIT 1", _connection);
                _command.Parameters.AddWithValue("@code", code);
                _command.Parameters.AddWithValue("@licenceKey", licenceKey);
                _command.Parameters.AddWithValue("@version", version);
                _command.Parameters.AddWithValue("@fileName", fileName);
                // With no matching row, ExecuteScalar gives null and the cast passes null on;
                // LIMIT 1 takes one row if several share version and file name.
                return (byte[])_command.ExecuteScalar();
            }
        }
    }
}
