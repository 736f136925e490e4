/// <summary>
/// The settings kept on the device (file "LocalData"); its public fields are the saved JSON keys.
/// </summary>
public class LocalUserData
{
    public int uid;

    /// <summary>
    /// Ids of the read messages, comma-joined.
    /// </summary>
    public string readMessage = string.Empty;

    /// <summary>
    /// Read back by GameAPI.LoadLocalData, so the saved file holds the key.
    /// </summary>
    public string readHelp = string.Empty;

    public int openMainMusic = 1;
    public int openSoundEffect = 1;

    /// <summary>
    /// "EN" or "CN" once chosen.
    /// </summary>
    public string language;

    /// <summary>
    /// 1 once the home-screen shortcut was added.
    /// </summary>
    public int Shortcuts;

    public int lastStage;
}
