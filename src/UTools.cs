using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;

/// <summary>
/// Small helpers: membership tests, the device ids sent to the server, list and text helpers.
/// </summary>
public static class UTools
{
    public static bool InArray<T>(T value, IEnumerable<T> list)
    {
        if (list == null)
        {
            return false;
        }
        foreach (T item in list)
        {
            if (Equals(item, value))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether the table has the key.
    /// </summary>
    public static bool InArray(string key, Hashtable table)
    {
        return table != null && table.ContainsKey(key);
    }

    /// <summary>
    /// The device's id, the same one the API calls send.
    /// </summary>
    public static string GetGuid()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// The hardware address of the first network interface that has one, in hex, or "".
    /// </summary>
    public static string DisplayTypeAndAddress()
    {
        foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (adapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
            {
                continue;
            }
            string address = adapter.GetPhysicalAddress().ToString();
            if (!string.IsNullOrEmpty(address))
            {
                return address;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// A shuffled copy of list.
    /// </summary>
    public static List<T> GetRandomList<T>(List<T> list)
    {
        List<T> source = new List<T>(list);
        List<T> result = new List<T>(list.Count);
        while (source.Count > 0)
        {
            int index = Random.Range(0, source.Count);
            result.Add(source[index]);
            source.RemoveAt(index);
        }
        return result;
    }

    /// <summary>
    /// "200_200_300" for {200, 200, 300}.
    /// </summary>
    public static string IntListToString(List<int> list)
    {
        string[] parts = new string[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            parts[i] = list[i].ToString();
        }
        return string.Join("_", parts);
    }

    public static List<int> StringToIntList(string text)
    {
        List<int> list = new List<int>();
        foreach (string part in text.Split('_'))
        {
            if (part.Length > 0)
            {
                list.Add(int.Parse(part));
            }
        }
        return list;
    }

    /// <summary>
    /// A count for a label: 950, 12.5K, 3M.
    /// </summary>
    public static string ShortCount(int count)
    {
        if (count >= 1000000)
        {
            return (count / 100000 / 10f).ToString("0.#") + "M";
        }
        if (count >= 10000)
        {
            return (count / 100 / 10f).ToString("0.#") + "K";
        }
        return count.ToString();
    }

    /// <summary>
    /// The start of text up to length units, a wide (non-Latin) character counting two.
    /// </summary>
    public static string GetSubstringByLength(string text, int length)
    {
        if (text == null)
        {
            return string.Empty;
        }
        int units = 0;
        StringBuilder sb = new StringBuilder();
        foreach (char c in text)
        {
            units += c > 0xFF ? 2 : 1;
            if (units > length)
            {
                break;
            }
            sb.Append(c);
        }
        return sb.ToString();
    }
}
