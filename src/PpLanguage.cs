/*
 * Loads a tab-separated text resource into a grid with one column per language, then translates a
 * key by finding it in the first column and taking the same row from a chosen column. Init must
 * run before Get, and Setup picks the columns used for display text and for tooltip text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PpLanguage : MonoBehaviour {

  private static string prog = string.Empty;

  private static List<List<string>> grid;

  private static string[] sys = new string[0];

  private static int cur = -1;

  private static int ins = -1;

  public static string cursy = string.Empty;

  public static void Init() {
    prog = Resources.Load ("PackerProLanguages").ToString ();
    string[] lines = prog.Split('\n');
    for (int line = 0; line < lines.Length; line++) {
      if (line != 0) {
        break;
      }
      sys = lines[line].Split('\t');
    }
    grid = new List<List<string>> ();
    for (int lang = 0; lang < sys.Length; lang++) {
      grid.Add(new List<string>(lines.Length));
      for (int line = 0; line < lines.Length; line++) {
        grid[lang].Add(string.Empty);
      }
    }
    for (int line = 0; line < lines.Length; line++) {
      string[] row = lines[line].Split('\t');
      for (int lang = 0; lang < row.Length; lang++) {
        // Rows with fewer fields than the header keep empty strings in the remaining columns.
        grid[lang][line] = row[lang];
      }
    }
  }

  public static void Setup(string current, string inserted) {
    cursy = current;
    cur = Array.IndexOf(sys, current);
    ins = Array.IndexOf(sys, inserted);
  }

  public static string Get(string key) {
    return Get(key, string.Empty, false);
  }

  public static string Get(string key, bool noparse) {
    return Get(key, string.Empty, noparse);
  }

  public static string Get(string key, string word) {
    return Get(key, word, false);
  }

  public static string Get(string key, string word, bool noparse) {
    if (grid.Count > 0) {
      int line = grid[0].IndexOf (key);
      if (line >= 0) {
        if (! noparse) {
          // Every @ becomes word, so "Level @" with word "3" gives "Level 3".
          return grid[cur][line].Replace("@", word);
        } else {
          return grid[ins][line];
        }
      }
    }
    // An unknown key falls back to the key itself, with the same @ substitution.
    if (! noparse) {
      return key.Replace("@", word);
    } else {
      return key;
    }
  }

  public static GUIContent GetGUI(string key) {
    return GetGUI(key, string.Empty);
  }

  public static GUIContent GetGUI(string key, string word) {
    return new GUIContent(Get (key, word, false), Get(key, word, true));
  }

}
