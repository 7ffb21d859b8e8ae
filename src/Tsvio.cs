/*
 * Reads and writes the game's tree data (the player save, the achievement record). The text is
 * tab-separated, one node a line:
 *
 *     <depth tabs><name>[<tab><value>]...
 *
 * A node's depth is the count of tabs before its name, and its parent is the nearest node above
 * it that is one tab less deep. The values after the name are the node's attr.array, in order; a
 * node may have none, and "name<tab>" holds one empty value. Blank lines are skipped. Example:
 *
 *     PlayerUserData
 *     	Gems	0
 *     	Shop
 *     		UnlockedHero	0	0	0	0
 *
 * A path names a node from the root with its names joined by '>', spaces around '>' not counting:
 * "PlayerUserData > Shop > UnlockedHero" and "PlayerUserData > Shop >UnlockedHero" are the same
 * node. Several nodes of one name under one parent are kept in order; a path takes the first.
 * Mode.Standard keeps names and values as written, so they must hold no tab or line break.
 * Mode.Advanced writes a backslash, tab, carriage return and line break in them as \\, \t, \r and
 * \n and reads those back, so any text round-trips.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

public class Tsvio
{
	public enum Mode
	{
		Standard,
		Advanced
	}

	public Mode mode;
	/// <summary>
	/// The unnamed node above the top-level nodes; Parse replaces it.
	/// </summary>
	public TsvElement rootElement = new TsvElement(string.Empty);

	public Tsvio(Mode mode)
	{
		this.mode = mode;
	}

	public TsvElement this[string path]
	{
		get { return rootElement[path]; }
	}

	/// <summary>
	/// Replaces the tree with the one the text describes.
	/// </summary>
	public void Parse(string text)
	{
		TsvElement root = new TsvElement(string.Empty);
		// open[d] is the node that a line of depth d is added to.
		List<TsvElement> open = new List<TsvElement> { root };
		foreach (string raw in text.TrimStart('\uFEFF').Split('\n'))
		{
			string line = raw.TrimEnd('\r');
			if (line.Trim().Length == 0)
				continue;
			int depth = 0;
			while (line[depth] == '\t')
				depth++;
			if (depth >= open.Count)
				throw new FormatException("Tsvio: a line is indented past its parent: " + line.Trim());
			string[] fields = line.Substring(depth).Split('\t');
			TsvElement element = new TsvElement(Read(fields[0]));
			element.attr.array = new string[fields.Length - 1];
			for (int i = 1; i < fields.Length; i++)
				element.attr.array[i - 1] = Read(fields[i]);
			open[depth].Add(element);
			open.RemoveRange(depth + 1, open.Count - depth - 1);
			open.Add(element);
		}
		rootElement = root;
	}

	/// <summary>
	/// The values of the node at the path, each converted to T.
	/// </summary>
	public T[] GetAttributes<T>(string path)
	{
		string[] values = rootElement[path].attr.array;
		T[] result = new T[values.Length];
		for (int i = 0; i < values.Length; i++)
			result[i] = (T)Convert.ChangeType(values[i], typeof(T), CultureInfo.InvariantCulture);
		return result;
	}

	/// <summary>
	/// The text of the element's children and everything below them, the children indented by
	/// depth tabs; the element's own line is not written.
	/// </summary>
	public string TreeToString(TsvElement element, int depth)
	{
		StringBuilder text = new StringBuilder();
		foreach (ElementList list in element.children.Values)
		{
			foreach (TsvElement child in list)
			{
				text.Append('\t', depth).Append(Write(child.name));
				foreach (string value in child.attr.array)
					text.Append('\t').Append(Write(value));
				text.Append('\n');
				text.Append(TreeToString(child, depth + 1));
			}
		}
		return text.ToString();
	}

	public void SaveTo(string path)
	{
		File.WriteAllText(path, TreeToString(rootElement, 0), new UTF8Encoding(false));
	}

	string Write(string text)
	{
		if (mode == Mode.Standard)
			return text;
		return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
	}

	string Read(string text)
	{
		if (mode == Mode.Standard || text.IndexOf('\\') < 0)
			return text;
		StringBuilder result = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\\' && i + 1 < text.Length)
			{
				c = text[++i];
				c = c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c;
			}
			result.Append(c);
		}
		return result.ToString();
	}
}

/// <summary>
/// A node of a Tsvio tree: its name, its values and its children by name.
/// </summary>
public class TsvElement
{
	public string name;
	public TsvAttributes attr = new TsvAttributes();
	public Dictionary<string, ElementList> children = new Dictionary<string, ElementList>();

	public TsvElement(string name)
	{
		this.name = name;
	}

	/// <summary>
	/// The node at the path below this one; a name that is not there throws
	/// KeyNotFoundException.
	/// </summary>
	public TsvElement this[string path]
	{
		get
		{
			TsvElement element = this;
			foreach (string part in path.Split('>'))
			{
				ElementList list;
				if (!element.children.TryGetValue(part.Trim(), out list))
					throw new KeyNotFoundException("Tsvio: no node \"" + part.Trim() + "\" in \"" + path + "\"");
				element = list[0];
			}
			return element;
		}
	}

	internal void Add(TsvElement child)
	{
		ElementList list;
		if (!children.TryGetValue(child.name, out list))
		{
			list = new ElementList();
			children.Add(child.name, list);
		}
		list.Add(child);
	}
}

/// <summary>
/// The children of one name under one node, in the order they were read or added.
/// </summary>
public class ElementList : List<TsvElement>
{
}

public class TsvAttributes
{
	public string[] array = new string[0];
}
