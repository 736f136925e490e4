using UnityEngine;

/// <summary>
/// The boot cover (prefab UI/UICover). Entrance feeds it the loading stage and its target progress;
/// the bar runs toward that target at autoLoadingSpeed per second. Once loading is complete and the
/// bar is full, the cover calls callBack, which starts the game, and removes itself.
/// </summary>
public class UICoverView : UIElement
{
    public UISlider progressSlider;
    public UILabel progressLab;

    public GUIController.OnOverDelegate callBack;

    public string progressName;
    public float progress;
    public float autoLoadingSpeed;

    private bool isLoadComplete;

    void Awake()
    {
        Init();
    }

    public override void Open()
    {
        base.Open();
        progressSlider.sliderValue = 0;
        progressLab.text = string.Empty;
    }

    /// <summary>
    /// Shows the name of the current loading stage.
    /// </summary>
    public void OnProgress()
    {
        progressLab.text = progressName;
    }

    /// <summary>
    /// Loading is done: the bar fills up, then the cover calls back.
    /// </summary>
    public void OnLoadComplete()
    {
        progress = 1;
        isLoadComplete = true;
    }

    void Update()
    {
        float value = progressSlider.sliderValue;
        if (value < progress)
        {
            progressSlider.sliderValue = Mathf.Min(value + autoLoadingSpeed * Time.deltaTime, progress);
        }
        else if (isLoadComplete)
        {
            // Called once; the cover is gone before the first screen of the game shows.
            isLoadComplete = false;
            callBack(null);
            Destroy(gameObject);
        }
    }
}
