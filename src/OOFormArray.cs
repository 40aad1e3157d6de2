/*
 * Parses tab-separated text into a grid of string cells, mapping header names to column numbers
 * and each later row's first cell to its row number. Name-based getters and setters look up both
 * indexes and pass the numbers on. The single-name getters read the row set by SetCurrentRow,
 * which starts at 1, the first data row.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A table of strings read from tab-separated text: row 0 holds the column names, column 0 each
/// row's key, and data rows start at 1. ToString writes the text back that GetForm reads.
/// </summary>
public class OOFormArray
{
    private List<List<string>> mCells = new List<List<string>>();
    private Dictionary<string, int> mColumnDic = new Dictionary<string, int>();
    public Dictionary<string, int> mRowDic = new Dictionary<string, int>();
    public int mRowCount;
    private int mCurrentRow = 1;

    public static OOFormArray GetForm(string formText)
    {
        OOFormArray form = new OOFormArray();
        // Stripping "\r" first makes CRLF text split like LF, and blank lines such as a trailing
        // newline are dropped before mRowCount is taken.
        foreach (string line in formText.Replace("\r", "").Split('\n'))
        {
            if (line.Length == 0) continue;
            form.mCells.Add(new List<string>(line.Split('\t')));
        }
        form.mRowCount = form.mCells.Count;
        if (form.mRowCount > 0)
        {
            for (int col = 0; col < form.mCells[0].Count; col++)
            {
                form.mColumnDic[form.mCells[0][col]] = col;
            }
        }
        for (int row = 1; row < form.mRowCount; row++)
        {
            // A repeated key resolves to its last row. Example: lines "id\thp" and "a\t5" give
            // column hp = 1 and row a = 1, so GetInt("hp", "a") returns 5.
            form.mRowDic[form.mCells[row][0]] = row;
        }
        return form;
    }

    public static OOFormArray ReadFromResources(string path)
    {
        TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        return GetForm(textAsset.text);
    }

    public override string ToString()
    {
        List<string> lines = new List<string>();
        foreach (List<string> row in mCells)
        {
            lines.Add(string.Join("\t", row));
        }
        return string.Join("\n", lines);
    }

    public int GetRow(string key)
    {
        int row;
        return mRowDic.TryGetValue(key, out row) ? row : -1;
    }

    public int GetColumn(string name)
    {
        int col;
        return mColumnDic.TryGetValue(name, out col) ? col : -1;
    }

    public void InsertRow(int index)
    {
        // The new row holds one null cell per header column and gets no key. Keyed rows at or
        // after index shift down one so their lookups stay right.
        mCells.Insert(index, new List<string>(new string[mCells[0].Count]));
        mRowCount++;
        foreach (string key in new List<string>(mRowDic.Keys))
        {
            if (mRowDic[key] >= index) mRowDic[key]++;
        }
    }

    public void SetString(string value, int col, int row)
    {
        mCells[row][col] = value;
    }

    public void SetString(string value, string colName, string rowKey)
    {
        // An unknown name becomes -1 and the list indexer throws, so unlike the getters both names
        // must exist.
        SetString(value, GetColumn(colName), GetRow(rowKey));
    }

    public void SetInt(int value, string colName, string rowKey)
    {
        SetString(value.ToString(), colName, rowKey);
    }

    public string GetString(int col, int row)
    {
        // Rows may be shorter than the header, so the column is checked against this row's own
        // length; null cells read as empty.
        if (row < 0 || row >= mRowCount || col < 0 || col >= mCells[row].Count) return string.Empty;
        return mCells[row][col] ?? string.Empty;
    }

    public string GetString(string colName, string rowKey)
    {
        return GetString(GetColumn(colName), GetRow(rowKey));
    }

    public int GetInt(int col, int row)
    {
        int value;
        // A failed parse leaves 0, so empty or non-numeric cells read as 0. GetFloat does the same
        // with invariant culture, so "1.5" parses under any locale.
        int.TryParse(GetString(col, row), out value);
        return value;
    }

    public int GetInt(string colName, string rowKey)
    {
        return GetInt(GetColumn(colName), GetRow(rowKey));
    }

    public void SetCurrentRow(int row)
    {
        mCurrentRow = row;
    }

    public string GetString(string colName)
    {
        return GetString(GetColumn(colName), mCurrentRow);
    }

    public int GetInt(string colName)
    {
        return GetInt(GetColumn(colName), mCurrentRow);
    }

    public float GetFloat(string colName)
    {
        float value;
        float.TryParse(GetString(colName), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }
}
