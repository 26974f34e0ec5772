/*
 * Holds query results as ordered column names plus rows, each row a dictionary keyed by those
 * names. Columns must be set before AddRow, which pairs value i with column i.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
///  SQLite3 DataTable
/// </summary>
public class DataTable
{
    public DataTable()
    {
        this.Columns = new List<string>();
        this.Rows = new List<DataRow>();
    }

    public List<string> Columns { get; set; }

    public List<DataRow> Rows { get; set; }

    public DataRow this[int row]
    {
        get
        {
            return this.Rows[row];
        }
    }

    //Add a row
    public void AddRow(object[] values)
    {
        if (values.Length != this.Columns.Count)
        {
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        }

        var newRow = new DataRow();
        for (var i = 0; i < values.Length; i++)
        {
            // A repeated column name leaves only the later value in the row.
            newRow[this.Columns[i]] = values[i];
        }
        this.Rows.Add(newRow);
    }
}
