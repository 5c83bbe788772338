/*
 * Holds key/value settings parsed from text. Init must be called before any getter, since it
 * creates the dictionary that AnalyzeConfig fills from lines such as key = value. The typed
 * getters look up a key and convert its text. When the key is absent, they return the given
 * default, or null for the array getters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WELDAROConfig : Singleton<WELDAROConfig>
{
    Dictionary<string, string> m_ParamDict;

    public WELDAROConfig()
    {
    }

    public void Init(string content)
    {
        m_ParamDict = new Dictionary<string, string>();
        AnalyzeConfig(content);
    }

    void AnalyzeConfig(string content)
    {
        // Null or empty content leaves the dictionary empty.
        if (string.IsNullOrEmpty(content)) return;
        m_ParamDict.Clear();
        // Splitting on both CR and LF with empty entries removed handles either line ending and
        // skips blank lines.
        var strArray = content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var data in strArray)
        {
            // Lines starting with # are skipped; a # later in a line stays part of the value.
            if (!data.StartsWith("#"))
            {
                // Spaces and equals signs both separate tokens, so "speed = 2.5" yields two
                // tokens.
                var array = data.Split(new[] { ' ', '=' },StringSplitOptions.RemoveEmptyEntries);
                // A line with a single token, such as a bare key, adds nothing.
                if (array.Length == 2)
                {
                    // A repeated key keeps the later line's value.
                    this.m_ParamDict[array[0]] = array[1];
                }
                else if (array.Length > 2)
                {
                    var sTemp = string.Empty;
                    // Tokens after the key are rejoined with '=', so "url = a=b" stores "a=b",
                    // while "title = big fight" stores "big=fight".
                    for (int i = 1, n = array.Length; i < n; i++)
                    {
                        if (i != n - 1)
                        {
                            sTemp = string.Format("{0}{1}=", sTemp, array[i]);
                        }
                        else
                        {
                            sTemp = string.Format("{0}{1}", sTemp, array[i]);
                        }

                    }
                    this.m_ParamDict[array[0]] = sTemp;
                }
            }
        }
    }

    public float GetFloat(string name, float defaultValue)
    {
        var temp = string.Empty;
        if (m_ParamDict.TryGetValue(name, out temp))
        {
            // Read with '.' as the decimal point whatever the current culture; throws on text that
            // is not numeric.
            return Convert.ToSingle(temp, System.Globalization.CultureInfo.InvariantCulture);
        }
        return defaultValue;
    }

    public float[] GetFloats(string name)
    {
        var temp = string.Empty;
        float[] returnTemp = null;
        if (m_ParamDict.TryGetValue(name, out temp))
        {
            // The value is split on commas, so "1.5,2,3" gives three floats and a value without
            // commas gives a one-element array.
            var tempArray = temp.Split(',');
            returnTemp = new float[tempArray.Length];
            for(int i = 0; i < tempArray.Length; i++)
            {
                returnTemp[i] = Convert.ToSingle(tempArray[i], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        return returnTemp;
    }

    public int GetInt(string name, int defaultValue)
    {
        var temp = string.Empty;
        if (m_ParamDict.TryGetValue(name, out temp))
        {
            // A missing key returns defaultValue; text that is not an integer makes
            // Convert.ToInt32 throw.
            return Convert.ToInt32(temp);
        }
        return defaultValue;
    }

    public int[] GetInts(string name)
    {
        var temp = string.Empty;
        int[] returnTemp = null;
        if (m_ParamDict.TryGetValue(name, out temp))
        {
            var tempArray = temp.Split(',');
            returnTemp = new int[tempArray.Length];
            for (int i = 0; i < tempArray.Length; i++)
            {
                returnTemp[i] = Convert.ToInt32(tempArray[i]);
            }
        }
        return returnTemp;
    }

    public string GetString(string name, string defaultValue)
    {
        var temp = string.Empty;
        if (m_ParamDict.TryGetValue(name, out temp))
        {
            return temp;
        }
        return defaultValue;
    }

    public bool HasName(string name)
    {
        return m_ParamDict.ContainsKey(name);
    }
}
