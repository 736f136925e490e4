using UnityEngine;

public class LoadInfoCode  {

    /// <summary>
    /// Only this code comes from the HTTP layer; the other values are local to the loader.
    /// </summary>
    public const int NOT_FOUND = 404;//This code will be retured by www standard;
    public const int SUCCESS = 0; //Load Success
    public const int ERROR = 1;  //Load Error
    public const int TIMEOUT = 2; // Load Timeout
    public const int RELOAD_FAIL = 3; //Reload 3 times Fail
    public const int BUNDLE_BROKEN = 5;
    public const int BUNDLE_ON_LOADING = 6;
    public const int BUNDLE_NULL = 7;
    public const int LOCAL_BUNDLE_FAIL = 8;
    public const int CRC_MISMATCH = 9;
}
