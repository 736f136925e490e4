using UnityEngine;

/// <summary>
/// Panel for the main button group, with no behaviour of its own yet.
/// </summary>
public class MainMenuGroupMain : GUIBasePanel
{
    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
