/*
 * Contract for a JSON value node that can act as a list, an ordered dictionary or a scalar, with
 * typed getters, typed setters and serialisation.
 */
using System.Collections;
using System.Collections.Specialized;


namespace LitJson
{
    /// <summary>
    /// Inheriting both IList and IOrderedDictionary lets one node serve as either a JSON array or a
    /// JSON object.
    /// </summary>
    public interface IJsonWrapper : IList, IOrderedDictionary
    {
        bool IsArray { get; }
        bool IsBoolean { get; }
        bool IsDouble { get; }
        bool IsInt { get; }
        bool IsLong { get; }
        bool IsObject { get; }
        bool IsString { get; }

        bool GetBoolean ();
        double GetDouble ();
        int GetInt ();
        JsonType GetJsonType ();
        long GetLong ();
        string GetString ();

        void SetBoolean (bool val);
        void SetDouble (double val);
        void SetInt (int val);
        void SetJsonType (JsonType type);
        void SetLong (long val);
        void SetString (string val);

        string ToJson ();
        void ToJson (JsonWriter writer);
    }
}
