/*
 * Shows a countdown of seconds with a repeat-race or next-race label. Set restarts a
 * once-per-second Tick that decrements the count and redraws it, stopping when the count reaches
 * zero. Hiding the display cancels the tick.
 */
using UnityEngine;

public class DailyRaceCooldownDisplay : MonoBehaviour
{
    public SpritableTextMeshPro display;

    public TMPStringLabel label;

    private int currentSeconds;

    public void Set(int seconds)
    {
        currentSeconds = seconds;
        // Re-invoking replaces any earlier schedule, so a second Set call does not double the tick
        // rate.
        this.ReinvokeRepeating(Tick, 1f, 1f);
        Refresh();
    }

    public void SetForRepeat()
    {
        label.RefreshWithId("map_repeat_race");
    }

    public void SetForNext()
    {
        label.RefreshWithId("map_next_race_delay");
    }

    private void Tick()
    {
        currentSeconds--;
        if (currentSeconds == 0)
        {
            this.CancelInvoke(Tick);
        }
        Refresh();
    }

    private void Refresh()
    {
        display.SetText(FormatHelper.FormatSeconds(currentSeconds));
    }

    public void SetActive(bool active)
    {
        base.gameObject.SetActive(active);
        if (!active)
        {
            this.CancelInvoke(Tick);
        }
    }
}
