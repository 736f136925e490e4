/*
 * A singleton that toggles KGFDebugGUI when the user double-clicks near the top of the screen.
 * Instance lazily instantiates the prefab from Resources and caches its component. Update compares
 * each left-button press with the previous one, and for two presses within doubleClickDelay inside
 * the top clickZoneHeight pixels it alternates between Expand and Minimize.
 */
using UnityEngine;


public class KGFDebugManager : MonoBehaviour {
    
    #region Constants
	public const string PREFAB_PATH = "Prefab/Debug/KGFDebugManager";
    public const string MANAGER_NAME = "KGFDebugManager";
	#endregion

    private static KGFDebugManager instance;

    public static KGFDebugManager Instance {
        get { 
			// Returns null if the prefab is missing, so callers must check; Unity's null check
			// also treats a destroyed instance as null, which loads the prefab again.
			if (instance == null){
                GameObject prefab = (GameObject)Resources.Load(PREFAB_PATH);

				if(prefab == null){
					return null;
				}

				GameObject obj = (GameObject)GameObject.Instantiate(prefab);
				instance = obj.GetComponent<KGFDebugManager>();
                instance.name = MANAGER_NAME;

            }
            return instance; 
		}
    }

    /// <summary>
    /// Activating calls Init, which marks the debugger closed again; lastTimeStamp is kept.
    /// </summary>
    public bool Active
    {
        set {
            base.gameObject.SetActive(value);
            if (value)
            {
                Init();
            }
        }
        get { return base.gameObject.activeSelf; }
    }


    private float lastTimeStamp = 0f;
    
    [SerializeField]
    private bool isDebuggerOpen = false;
    private float doubleClickDelay = 0.2f;
    private float clickZoneHeight = 40f;


    void Init()
    {
        isDebuggerOpen = false;
        doubleClickDelay = 0.2f;
        clickZoneHeight = 40f;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Check double click event
            float timeStamp = Time.realtimeSinceStartup;
            // Zero means no earlier press, so the first press is only recorded.
            if (lastTimeStamp == 0)
            {
                lastTimeStamp = timeStamp;
                return;
            }
            float interval = timeStamp - lastTimeStamp;
            if (interval < doubleClickDelay)
            {
                if (CheckClickZone(Input.mousePosition))
                {
                    if (isDebuggerOpen)
                    {
                        HideDebugger();
                    }
                    else
                    {
                        OpenDebugger();
                    }
                    isDebuggerOpen = !isDebuggerOpen;
                }
            }
            // Recorded on every press, so each press is measured against the one just before it.
            lastTimeStamp = timeStamp;
        }

    }

    /// <summary>
    /// Input.mousePosition.y counts up from the bottom, so with a 40 pixel zone and an 800 pixel
    /// screen only presses with y above 760 count.
    /// </summary>
    bool CheckClickZone(Vector3 clickPos)
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        // Check click position
        if (screenHeight - clickPos.y < clickZoneHeight)
        {
            return true;
        }
        return false;
    }

    void OpenDebugger()
    {
        KGFDebugGUI.Expand();
    }

    void HideDebugger()
    {
        KGFDebugGUI.Minimize();
    }
}
