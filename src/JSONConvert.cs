/*
 * Serializing walks the tree recursively, with WriteObject, WriteArray and WriteValue all
 * appending to one shared StringBuilder. Deserializing lets LitJson parse the text into JsonData,
 * and ToValue then converts each node into JSONObject, JSONArray, string, bool, int, long or
 * double. Keys are escaped on the way out, but string values are not.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using LitJson;

/// <summary>
/// JSONObject and JSONArray to and from JSON text. Their strings are stored already escaped (see
/// JSONEncode), so they are written as they are; parsing is LitJson's.
/// </summary>
public static class JSONConvert
{
    public static string SerializeObject(JSONObject obj)
    {
        StringBuilder sb = new StringBuilder();
        WriteObject(sb, obj);
        return sb.ToString();
    }

    public static string SerializeArray(JSONArray array)
    {
        StringBuilder sb = new StringBuilder();
        WriteArray(sb, array);
        return sb.ToString();
    }

    public static JSONObject DeserializeObject(string json)
    {
        return ToObject(JsonMapper.ToObject(json));
    }

    public static JSONArray DeserializeArray(string json)
    {
        return ToArray(JsonMapper.ToObject(json));
    }

    private static void WriteObject(StringBuilder sb, JSONObject obj)
    {
        sb.Append('{');
        bool first = true;
        foreach (KeyValuePair<string, object> pair in obj)
        {
            if (!first)
            {
                sb.Append(',');
            }
            first = false;
            // Keys are escaped here, unlike string values, so a key a"b is written as "a\"b".
            sb.Append('"').Append(JSONEncode.StrEncodeForDeserialize(pair.Key)).Append("\":");
            WriteValue(sb, pair.Value);
        }
        sb.Append('}');
    }

    private static void WriteArray(StringBuilder sb, JSONArray array)
    {
        sb.Append('[');
        for (int i = 0; i < array.Count; i++)
        {
            if (i > 0)
            {
                sb.Append(',');
            }
            WriteValue(sb, array[i]);
        }
        sb.Append(']');
    }

    /// <summary>
    /// The order of the tests matters. A string is IConvertible and would come out unquoted if that
    /// branch ran first. A bool would come out as "True". A char is kept out of the numeric branch,
    /// so it falls through to the quoted, escaped branch.
    /// </summary>
    private static void WriteValue(StringBuilder sb, object value)
    {
        if (value == null)
        {
            sb.Append("null");
        }
        else if (value is string)
        {
            sb.Append('"').Append((string)value).Append('"');
        }
        else if (value is JSONObject)
        {
            WriteObject(sb, (JSONObject)value);
        }
        else if (value is JSONArray)
        {
            WriteArray(sb, (JSONArray)value);
        }
        else if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
        }
        else if (value is IConvertible && !(value is char))
        {
            // The invariant culture keeps 1.5 as "1.5" even where the current culture writes
            // "1,5".
            sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        else
        {
            sb.Append('"').Append(JSONEncode.StrEncodeForDeserialize(value.ToString())).Append('"');
        }
    }

    private static JSONObject ToObject(JsonData data)
    {
        JSONObject obj = new JSONObject();
        foreach (string key in data.Keys)
        {
            object value = ToValue(data[key]);
            // A null value goes in through the base Dictionary's Add rather than JSONObject's own
            // Add.
            if (value == null)
            {
                ((Dictionary<string, object>)obj).Add(key, null);
            }
            else
            {
                obj.Add(key, value);
            }
        }
        return obj;
    }

    private static JSONArray ToArray(JsonData data)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < data.Count; i++)
        {
            object value = ToValue(data[i]);
            if (value == null)
            {
                ((List<object>)array).Add(null);
            }
            else
            {
                array.Add(value);
            }
        }
        return array;
    }

    private static object ToValue(JsonData data)
    {
        // A null JsonData becomes a null value, which the callers store through the base
        // collection.
        if (data == null)
        {
            return null;
        }
        if (data.IsObject)
        {
            return ToObject(data);
        }
        if (data.IsArray)
        {
            return ToArray(data);
        }
        if (data.IsString)
        {
            return (string)data;
        }
        if (data.IsBoolean)
        {
            return (bool)data;
        }
        // Int is tested before long, so whole numbers that fit an int come back as int. For
        // example, 5 gives an int, 3000000000 a long, and 2.5 falls through to double.
        if (data.IsInt)
        {
            return (int)data;
        }
        if (data.IsLong)
        {
            return (long)data;
        }
        return (double)data;
    }
}
