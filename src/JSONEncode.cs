using System.Text;

/// <summary>
/// String escaping for JSONObject and JSONArray, which keep their strings in escaped form.
/// </summary>
public static class JSONEncode
{
    /// <summary>
    /// s escaped as the inside of a JSON string: quote, backslash and control characters.
    /// </summary>
    public static string StrEncodeForDeserialize(string s)
    {
        StringBuilder sb = new StringBuilder(s.Length);
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < ' ')
                    {
                        sb.AppendFormat("\\u{0:x4}", (int)c);
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        return sb.ToString();
    }
}
