using UnityEngine;
using System;

/// <summary>
///  SQLite3 例外クラス
/// </summary>
public class SqliteException : System.Exception
{
    /// <summary>
    /// Carries only a message, with no inner exception.
    /// </summary>
    public SqliteException(string message) : base(message) { }
}
