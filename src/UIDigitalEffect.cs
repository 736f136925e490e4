using UnityEngine;

/// <summary>
/// Counts the number shown by the label on its object from its current value to a target over a
/// given time (UFactory.DigitalEffect).
/// </summary>
public class UIDigitalEffect : MonoBehaviour
{
    private UILabel label;
    private int fromNumber;
    private int targetNumber;
    private float time;
    private float passedTime;
    private bool isRunning;

    public void Begin(int target, float time)
    {
        label = GetComponent<UILabel>();
        // A label that does not show a plain number counts from 0.
        int.TryParse(label.text, out fromNumber);
        targetNumber = target;
        this.time = time;
        passedTime = 0;
        isRunning = true;
    }

    void Update()
    {
        if (!isRunning)
        {
            return;
        }
        passedTime += Time.deltaTime;
        if (passedTime >= time)
        {
            Over();
        }
        else
        {
            label.text = (fromNumber + (int)((targetNumber - fromNumber) * passedTime / time)).ToString();
        }
    }

    /// <summary>
    /// Shows the target at once and removes the effect.
    /// </summary>
    public void Over()
    {
        if (isRunning)
        {
            isRunning = false;
            label.text = targetNumber.ToString();
            Destroy(this);
        }
    }
}
