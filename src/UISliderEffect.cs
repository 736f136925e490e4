using UnityEngine;

/// <summary>
/// Moves the slider on its object toward a target value at speed per second
/// (UFactory.SliderEffect); the component is kept and reused for the next target.
/// </summary>
public class UISliderEffect : MonoBehaviour
{
    public float speed = 1f;

    private UISlider slider;
    private float target;
    private bool isRunning;

    public void Begin(float target)
    {
        slider = GetComponent<UISlider>();
        this.target = target;
        isRunning = true;
    }

    void Update()
    {
        if (!isRunning)
        {
            return;
        }
        float value = slider.sliderValue;
        float step = speed * Time.deltaTime;
        if (Mathf.Abs(target - value) <= step)
        {
            Over();
        }
        else
        {
            slider.sliderValue = value + (target > value ? step : -step);
        }
    }

    /// <summary>
    /// Puts the slider on the current target at once.
    /// </summary>
    public void Over()
    {
        if (isRunning)
        {
            isRunning = false;
            slider.sliderValue = target;
        }
    }
}
