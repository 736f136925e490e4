/*
 * Dictionary and list types for building JSON, which pass string values through JSONEncode on Add
 * and hand conversion to and from text to JSONConvert.
 */
using UnityEngine;
using System;

public class JSONObject : System.Collections.Generic.Dictionary<string,object> {
    public JSONObject():base(){}
    /// <summary>
    /// Hides the base Add rather than overriding it, so adding through a Dictionary reference skips
    /// the string encoding; a null value throws at GetType.
    /// </summary>
    public void Add(string key,object value)
    {
        Type t = value.GetType();
        if(t.Name=="String") //字符串要特殊处理
        {
            value = JSONEncode.StrEncodeForDeserialize(value.ToString());
        }
        base.Add(key,value);
    }
    
    /// <summary>
    /// 将JSONObject转为JSON字符串
    /// </summary>
    /// <returns>JSON字符串</returns>
    public override string ToString()
    {
        return JSONConvert.SerializeObject(this);
    }
    
    /// <summary>
    /// 根据一个JSON字符串构造一个JSONObject
    /// </summary>
    /// <param name="json">JSON字符串</param>
    /// <returns>JOSNObject</returns>
    public static JSONObject FromObject(string json)
    {
        return JSONConvert.DeserializeObject(json);
    }
}
public class JSONArray : System.Collections.Generic.List<object>
{
    public JSONArray() : base() { }
    /// <summary>
    /// Same rules as JSONObject.Add, including the null case and the bypass through a List
    /// reference.
    /// </summary>
    public void Add(object item)
    {
        Type t = item.GetType();
        if (t.Name == "String") //字符串要特殊处理
        {
            item = JSONEncode.StrEncodeForDeserialize(item.ToString());
        }
        base.Add(item);
    }

    /// <summary>
    /// 将JSONArray转为JSON字符串
    /// </summary>
    /// <returns>JSON字符串</returns>
    public override string ToString()
    {
        return JSONConvert.SerializeArray(this);
    }

    /// <summary>
    /// 根据一个JSON字符串构造一个JSONArray
    /// </summary>
    /// <param name="json">JSON字符串</param>
    /// <returns>JSONArray</returns>
    public JSONArray FromObject(string json)
    {
        // Returns a new array from JSONConvert and leaves the instance it is called on unchanged.
        return JSONConvert.DeserializeArray(json);
    }
}
