/*
 * Collects ADO.NET parameters and hands them to Dapper through IDynamicParameters. GetQueryParams
 * builds an instance from a DbParameter array; when Dapper prepares a command it calls
 * AddParameters, which appends each stored parameter in insertion order. Enumeration exposes the
 * same list.
 */
using Dapper;
using VALNEVIK.OnlinePm.Sync.Common.Constants;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace VALNEVIK.OnlinePm.Sync.Common.Utility
{
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    public sealed class DapperDbQueryParams : SqlMapper.IDynamicParameters, IEnumerable<IDbDataParameter>
    {
        readonly List<IDbDataParameter> _parameters = new List<IDbDataParameter>();

        public IEnumerator<IDbDataParameter> GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(IDbDataParameter value)
        {
            _parameters.Add(value);
        }

        void SqlMapper.IDynamicParameters.AddParameters(IDbCommand command, SqlMapper.Identity identity)
        {
            foreach (var parameter in _parameters)
            {
                // The stored instances themselves are added, not copies, and SqlClient rejects a
                // SqlParameter that already belongs to another command's collection, so one
                // instance cannot back two live commands.
                command.Parameters.Add(parameter);
            }
        }

        public static DapperDbQueryParams GetQueryParams(params DbParameter[] dbParameters)
        {
            // An empty array gives null instead of an empty object, so the caller passes Dapper no
            // parameter object at all; an explicit null array throws when Length is read.
            if (dbParameters.Length == 0)
            {
                return null;
            }
            var queryParams = new DapperDbQueryParams();
            foreach (var dbParameter in dbParameters)
            {
                queryParams.Add(dbParameter);
            }

            return queryParams;
        }
    }
}
