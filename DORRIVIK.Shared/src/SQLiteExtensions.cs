/*
 * Wrappers around SQLite ExecuteScalar that reject a null connection or an empty query with
 * ArgumentNullException, and turn a NullReferenceException from the query into a fallback value.
 */
using SQLite;
using System;


namespace DORRIVIK.Shared
{
    public static class SQLiteExtensions
    {
        public static T ExecuteScalarOrDefault<T>(this SQLiteConnection db, string query, params object[] args) where T : struct
        {
            if (db == null)
                throw new ArgumentNullException(nameof(db));

            if (string.IsNullOrEmpty(query))
                throw new ArgumentNullException(nameof(query));            

            try
            {
                return db.ExecuteScalar<T>(query, args);
            }
            catch (System.NullReferenceException)
            {
                // The fallback is default(T), such as 0 for int or false for bool, so callers
                // cannot tell it apart from a real zero. Other exceptions propagate.
                return default(T);
            }
        }

        public static T? ExecuteScalarNullable<T>(this SQLiteConnection db, string query, params object[] args) where T : struct
        {
            if (db == null)
                throw new ArgumentNullException(nameof(db));

            if (string.IsNullOrEmpty(query))
                throw new ArgumentNullException(nameof(query));

            try
            {
                return db.ExecuteScalar<T>(query, args);
            }
            catch (System.NullReferenceException)
            {
                // In the nullable variant the same case gives null, which keeps it distinct from a
                // stored zero.
                return null;
            }
        }

    }
}
