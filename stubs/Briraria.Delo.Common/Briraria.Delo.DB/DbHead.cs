// Replacement for the framework library Briraria.Delo.Common (not served by any registry):
// IHead over one PostgreSQL connection (Npgsql). Text values and nulls go to the server
// untyped, so that it takes the type of the column they meet, as the original server did.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Briraria.Delo.Common;
using Npgsql;
using NpgsqlTypes;

namespace Briraria.Delo.DB
{
    public sealed partial class DbHead : IHead, IDisposable
    {
        private readonly NpgsqlConnection _connection;
        private NpgsqlTransaction _transaction;
        private int _tranDepth;

        public DbHead(string connectionString)
        {
            _connection = new NpgsqlConnection(connectionString);
            _connection.Open();
        }

        public string ConnectionString => _connection.ConnectionString;

        public bool InDbTran => _transaction != null;

        public void BeginDbTran()
        {
            if (_transaction == null)
                _transaction = _connection.BeginTransaction();
            _tranDepth++;
        }

        public void Commit()
        {
            if (_transaction == null)
                return;
            if (--_tranDepth > 0)
                return;
            _transaction.Commit();
            _transaction.Dispose();
            _transaction = null;
        }

        public void Rollback()
        {
            _tranDepth = 0;
            if (_transaction == null)
                return;
            _transaction.Rollback();
            _transaction.Dispose();
            _transaction = null;
        }

        public string GetAliasParam(string name) =>
            string.Equals(name, "Owner", StringComparison.OrdinalIgnoreCase)
                ? Convert.ToString(ScalarSql("SELECT current_schema()", null))
                : string.Equals(name, "Database", StringComparison.OrdinalIgnoreCase) ? _connection.Database : null;

        public long GetSeq(string seqName) =>
            Convert.ToInt64(ScalarSql("SELECT nextval(CAST(@seq AS regclass))", new Dictionary<string, object> { ["seq"] = seqName.ToLowerInvariant() }));

        public void GetDBLock(string lockName)
        {
            var p = new Dictionary<string, object> { ["name"] = lockName };
            if (InDbTran)
                ScalarSql("SELECT pg_advisory_xact_lock(hashtext(@name))", p);
            else
                ScalarSql("SELECT pg_try_advisory_xact_lock(hashtext(@name))", p);
        }

        public int Execute(string cmdName, params object[] args)
        {
            var (desc, named) = Prepare(cmdName, args);
            if (desc.ClrType != null)
            {
                var cmd = (IClrCmd)Activator.CreateInstance(desc.ClrType, true);
                if (cmd is INamedClrCmd namedCmd) namedCmd.CommandName = desc.Name;
                return cmd.Execute(this, named);
            }
            int affected = 0;
            Run(desc.Sql, named, (r, names) =>
            {
                if (r.Read())
                {
                    for (int i = 0; i < names.Length; i++)
                    {
                        var key = named.Keys.FirstOrDefault(k => string.Equals(k, names[i], StringComparison.OrdinalIgnoreCase));
                        if (key != null)
                            named[key] = r.IsDBNull(i) ? null : r.GetValue(i);
                    }
                }
                while (r.Read()) { }
                affected = r.RecordsAffected;
            });
            return affected;
        }

        public object FetchScalar(string cmdName, params object[] args)
        {
            var (desc, named) = Prepare(cmdName, args);
            if (desc.ClrType != null)
            {
                var cmd = (IClrCmd)Activator.CreateInstance(desc.ClrType, true);
                return cmd.Execute(this, named);
            }
            object value = null;
            Run(desc.Sql, named, (r, names) =>
            {
                if (r.Read() && names.Length > 0 && !r.IsDBNull(0))
                    value = r.GetValue(0);
                while (r.Read()) { }
            });
            return value;
        }

        public void Fill(string cmdName, TakeResult take, params object[] args)
        {
            var (desc, named) = Prepare(cmdName, args);
            if (desc.ClrType != null)
                throw AppTrace.Err("Команда {0} не возвращает строк.", cmdName);
            Run(desc.Sql, named, take);
        }

        public void Query(string sql, IDictionary<string, object> parameters, TakeResult take) => Run(sql, parameters, take);

        public int NonQuery(string sql, IDictionary<string, object> parameters)
        {
            using var cmd = CreateCommand(sql, parameters);
            return cmd.ExecuteNonQuery();
        }

        private object ScalarSql(string sql, IDictionary<string, object> parameters)
        {
            using var cmd = CreateCommand(sql, parameters);
            var v = cmd.ExecuteScalar();
            return v is DBNull ? null : v;
        }

        private (CmdDesc, IDictionary<string, object>) Prepare(string cmdName, object[] args)
        {
            var desc = CmdDescManager.Find(cmdName) ?? throw AppTrace.Err("Команда {0} не описана в словаре.", cmdName);
            IDictionary<string, object> named;
            if (args != null && args.Length == 1 && args[0] is IDictionary<string, object> dict)
                named = dict;
            else
            {
                named = new CmdArguments();
                args ??= new object[] { null };
                if (args.Length > desc.Params.Length)
                    throw AppTrace.Err("Команда {0}: передано аргументов {1}, описано {2}.", cmdName, args.Length, desc.Params.Length);
                for (int i = 0; i < desc.Params.Length; i++)
                    named[desc.Params[i]] = i < args.Length ? args[i] : null;
            }
            foreach (var p in desc.Params)
                if (!named.ContainsKey(p))
                    named[p] = null;
            desc.ConvertArguments(named);
            return (desc, named);
        }

        private void Run(string sql, IDictionary<string, object> parameters, TakeResult take)
        {
            using var cmd = CreateCommand(sql, parameters);
            using var reader = cmd.ExecuteReader();
            do
            {
                var names = Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray();
                take?.Invoke(reader, names);
                while (reader.Read()) { }
            } while (reader.NextResult());
        }

        private NpgsqlCommand CreateCommand(string sql, IDictionary<string, object> parameters)
        {
            var cmd = new NpgsqlCommand(sql, _connection, _transaction);
            if (parameters != null)
            {
                foreach (var kv in parameters)
                {
                    if (sql.IndexOf("@" + kv.Key, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    cmd.Parameters.Add(ToParameter(kv.Key, kv.Value));
                }
            }
            return cmd;
        }

        internal static NpgsqlParameter ToParameter(string name, object value)
        {
            switch (value)
            {
                case null:
                case DBNull:
                    return new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = DBNull.Value };
                case string s:
                    return new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = s };
                case char c:
                    return new NpgsqlParameter(name, NpgsqlDbType.Unknown) { Value = c.ToString() };
                case Enum e:
                    return new NpgsqlParameter(name, Convert.ToInt64(e));
                case uint u:
                    return new NpgsqlParameter(name, (long)u);
                case ulong ul:
                    return new NpgsqlParameter(name, (decimal)ul);
                case DateTime d:
                    return new NpgsqlParameter(name, NpgsqlDbType.Timestamp) { Value = DateTime.SpecifyKind(d, DateTimeKind.Unspecified) };
                default:
                    return new NpgsqlParameter(name, value);
            }
        }

        public void Dispose()
        {
            Rollback();
            _connection.Dispose();
        }
    }
}
