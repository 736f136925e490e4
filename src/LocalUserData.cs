/// <summary>
/// The settings kept on the device (File/Data/LocalData.json); the public fields are the file's
/// keys. readMessage holds the read message ids joined with ','.
/// </summary>
public class LocalUserData
{
    public int uid;
    public string readMessage = string.Empty;
    public int openMainMusic = 1;
    public int openSoundEffect = 1;
    public string language = string.Empty;
    public int Shortcuts;
    public int lastStage;
}
