/*
 * Turns a JSON string into a LitJson JsonData tree by walking the reader's tokens by hand. Get
 * handles the top level, and the mutually recursive Obj and Array each consume tokens up to their
 * own closing token. Scalars are stored as their text through Value, so numbers and booleans come
 * back as JsonData strings. A top-level object fills the returned JsonData with its properties
 * directly, while a top-level array replaces it.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public static class JReader
{

    public static JsonData Get(string jsonString)
    {
        JsonData jsonData = new JsonData();
        JsonReader reader = new JsonReader(jsonString);


        // The top-level ObjectStart and ObjectEnd tokens match no case and are skipped; nested
        // containers never reach this loop because Obj and Array read them through to their
        // closing token.
        while (reader.Read())
        {
            switch (reader.Token)
            {
                case JsonToken.PropertyName:
                    string nextName = reader.Value.ToString();
                    // Puts the key in place before its value is read, so a value token none of the
                    // cases handle, such as a JSON null, leaves an empty JsonData under the key; a
                    // repeated key keeps the last value.
                    jsonData[nextName] = new JsonData();
                    if (reader.Read())
                    {
                        switch (reader.Token)
                        {
                            case JsonToken.ObjectStart:
                                jsonData[nextName] = Obj(reader);
                                break;
                            case JsonToken.ArrayStart:
                                jsonData[nextName] = Array(reader);
                                break;
                            case JsonToken.None:
                            case JsonToken.Int:
                            case JsonToken.Long:
                            case JsonToken.Double:
                            case JsonToken.String:
                            case JsonToken.Boolean:
                                // The string from Value converts implicitly to a string-typed
                                // JsonData.
                                jsonData[nextName] = (JsonData)Value(reader);
                                break;
                        }
                    }
                    break;
                case JsonToken.ArrayStart:                               //[
                    jsonData = Array(reader);
                    break;

            }
        }

        return jsonData;
    }


    private static JsonData Array(JsonReader reader)
    {
        // The LitJson package cannot wrap a List; an empty array is made by setting the type.
        JsonData jsonData = new JsonData();
        jsonData.SetJsonType(JsonType.Array);
        // Index of the next slot; each element is appended as a null placeholder and then assigned
        // at this index.
        int arrNo = 0;
        while (reader.Read())
        {

            switch (reader.Token)
            {

                case JsonToken.ArrayEnd:
                    // Stops at the matching ']' so the caller resumes after it; if the input ends
                    // first, the elements read so far are returned.
                    return jsonData;
                case JsonToken.ArrayStart:
                    jsonData.Add(null);
                    jsonData[arrNo] = Array(reader);
                    arrNo++;
                    break;
                case JsonToken.ObjectStart:
                    jsonData.Add(null);
                    jsonData[arrNo] = Obj(reader);
                    arrNo++;
                    break;
                case JsonToken.None:
                case JsonToken.Int:
                case JsonToken.Long:
                case JsonToken.Double:
                case JsonToken.String:
                case JsonToken.Boolean:
                    jsonData.Add(null);
                    jsonData[arrNo] = (JsonData)Value(reader);
                    arrNo++;
                    break;
            }
        }
        return jsonData;
    }
    private static string Value(JsonReader reader)
    {
        // Converts through ToString, so 5 becomes "5" and true becomes "True"; the JSON type is
        // lost.
        return reader.Value.ToString();

    }
    private static JsonData Obj(JsonReader reader)
    {
        // No type is set here, so an object with no properties stays an untyped JsonData, unlike
        // the empty array built in Array.
        JsonData jsonData = new JsonData();
        while (reader.Read())
        {
            switch (reader.Token)
            {
                case JsonToken.PropertyName:
                    string nextName = reader.Value.ToString();
                    jsonData[nextName] = new JsonData();
                    // Same value handling as Get, written as an if chain.
                    if (reader.Read())
                    {
                        if (reader.Token == JsonToken.ObjectStart)
                        {
                            jsonData[nextName] = Obj(reader);
                        }
                        else if (reader.Token == JsonToken.ArrayStart)
                        {
                            jsonData[nextName] = Array(reader);
                        }
                        else if (reader.Token == JsonToken.None ||
                                 reader.Token == JsonToken.Int ||
                                 reader.Token == JsonToken.Long ||
                                 reader.Token == JsonToken.Double ||
                                 reader.Token == JsonToken.String ||
                                 reader.Token == JsonToken.Boolean)
                        {
                            jsonData[nextName] = (JsonData)Value(reader);
                        }
                    }
                    break;
                case JsonToken.ObjectEnd:
                    return jsonData;
            }
        }
        return jsonData;
    }
}
