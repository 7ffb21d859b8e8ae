/*
 * A table read from tab-separated text: one row a line, its cells split by tabs, blank lines
 * skipped. Row 0 names the columns, so data rows run from 1 to RowCount - 1. A reader picks a row
 * with SetCurrentRow and then reads cells of it by column number or column name. A column the row
 * or the header lacks reads as null. A table kept in a file (the encyclopedia's, which records
 * what is unlocked) is read from it, changed with SetBool and saved back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class OOFormArray
{
	List<string[]> rows = new List<string[]>();
	int currentRow;

	public static OOFormArray ReadFromTextAsset(TextAsset asset)
	{
		return Parse(asset.text);
	}

	/// <summary>
	/// Reads the table kept in a file, as SaveFormFile wrote it.
	/// </summary>
	public static OOFormArray ReadFromFile(string path)
	{
		return Parse(File.ReadAllText(path));
	}

	static OOFormArray Parse(string text)
	{
		OOFormArray form = new OOFormArray();
		foreach (string line in text.TrimStart('\uFEFF').Split('\n'))
		{
			string row = line.TrimEnd('\r');
			if (row.Length > 0)
				form.rows.Add(row.Split('\t'));
		}
		return form;
	}

	/// <summary>
	/// Writes the table to a file, header row first, one row a line with its cells split by tabs.
	/// </summary>
	public void SaveFormFile(string path)
	{
		File.WriteAllLines(path, rows.ConvertAll(row => string.Join("\t", row)));
	}

	/// <summary>
	/// Reads the table that Resources.Load finds at the path.
	/// </summary>
	public static OOFormArray ReadFromResources(string path)
	{
		return ReadFromTextAsset((TextAsset)Resources.Load(path, typeof(TextAsset)));
	}

	/// <summary>
	/// Rows including the header row.
	/// </summary>
	public int RowCount
	{
		get { return rows.Count; }
	}

	public void SetCurrentRow(int row)
	{
		currentRow = row;
	}

	public string GetString(int column)
	{
		return Cell(rows[currentRow], column);
	}

	public string GetString(string column)
	{
		return GetString(Array.IndexOf(rows[0], column));
	}

	/// <summary>
	/// The cell at an address of { column, row }: the column by name or number, the row by its
	/// number (an enum value counts as its number). The current row is left as it was.
	/// </summary>
	public string GetString(object[] address)
	{
		int column = address[0] is string ? Array.IndexOf(rows[0], (string)address[0]) : Convert.ToInt32(address[0]);
		return Cell(rows[Convert.ToInt32(address[1])], column);
	}

	static string Cell(string[] row, int column)
	{
		return column >= 0 && column < row.Length ? row[column] : null;
	}

	public int GetInt(int column)
	{
		return int.Parse(GetString(column), CultureInfo.InvariantCulture);
	}

	public int GetInt(string column)
	{
		return int.Parse(GetString(column), CultureInfo.InvariantCulture);
	}

	public float GetFloat(string column)
	{
		return float.Parse(GetString(column), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "true" or "false", in any case.
	/// </summary>
	public bool GetBool(string column)
	{
		return bool.Parse(GetString(column));
	}

	/// <summary>
	/// Sets the cell of a row in the column of that name to "true" or "false".
	/// </summary>
	public void SetBool(bool value, string column, int row)
	{
		rows[row][Array.IndexOf(rows[0], column)] = value ? "true" : "false";
	}
}
