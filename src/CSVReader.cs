/*
 * Reads a CSV file from Resources as a TextAsset. The first line holds the column names; each
 * further line becomes one row, a Dictionary from column name to value. A value is kept as an
 * int when it parses as one, else as a float, else as a string, so a number past the int range
 * arrives as a float and prints in E notation.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CSVReader
{
    public static List<Dictionary<string, object>> Read(string file)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        TextAsset data = Resources.Load<TextAsset>(file);
        string[] lines = data.text.Replace("\r", string.Empty).Split('\n');
        if (lines.Length <= 1) return list;

        string[] header = lines[0].Split(',');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim() == string.Empty) continue;
            string[] values = lines[i].Split(',');
            Dictionary<string, object> entry = new Dictionary<string, object>();
            for (int j = 0; j < header.Length && j < values.Length; j++)
            {
                string value = values[j].Trim().Trim('"');
                object finalValue = value;
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n))
                    finalValue = n;
                else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                    finalValue = f;
                entry[header[j].Trim()] = finalValue;
            }
            list.Add(entry);
        }
        return list;
    }
}
