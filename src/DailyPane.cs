/*
 * Shows the daily races as a horizontal scrolling list and keeps each item's completion, the
 * active label and the race cooldown in step with DailyManager. The list is built on the first
 * show only. Every show then scrolls to the element at the cleared day and refreshes. Tapping an
 * item or scrolling onto it stores its id, which is parsed as the day number, and reruns the
 * status refresh. While a cooldown is running, the race button is grayed and Refresh is handed to
 * Reinvoke with the remaining seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyPane : Pane {
    
    public HorizontalScrollList scrollList;
    private string currentItemId;
    private int currentDay;


    public DailyRaceCooldownDisplay raceCooldownDisplay;
    public RaceButton raceButton;

    /// <summary>
    /// Guards CreateList so the items are created and added to the scroll list only once for the
    /// pane's lifetime.
    /// </summary>
    private bool listCreated = false;

    public List<DailyListItem> dailyItems;
    public Transform raceButtonGroup;
    /// <summary>
    /// Set by SetForAnimation and cleared by the first RefreshStatus that finds the next day
    /// completed, so the busted animation plays once.
    /// </summary>
    private bool animateBusted;

    protected override void WillShow()
    {
        base.WillShow();
        CreateList();

        // Example: ClearedDay 2 scrolls to element 2, which is day 3; a negative ClearedDay is
        // clamped to element 0, day 1.
        int currentElement = Mathf.Max(DailyManager.Instance.ClearedDay, 0);
        scrollList.ForceCurrentElement(currentElement, true);
        currentDay = currentElement + 1;
        currentItemId = currentDay.ToString();
        
        Refresh();
    }

    public void SetForAnimation()
    {
        animateBusted = true;
    }

	public void CreateList()
	{
        if (!listCreated)
        {
            DailyManager dailyManager = DailyManager.Instance;

            scrollList.Init();
            scrollList.Clear();

            foreach (DailyRaceData dailyRaceData in dailyManager.races)
            {
                DailyListItem item = DailyListItem.CreateDaily();
                // Days are one-based in the race data but zero-based for GetStateForDay, hence the
                // minus one.
                item.SetDaily(dailyRaceData, dailyManager.GetStateForDay(dailyRaceData.day - 1));

                item.SetAction(ButtonPressed);
                item.SetRoller(scrollList);
                dailyItems.Add(item);
                scrollList.AddElement(item.transform);
            }

            // Shift for the scroll start, taken from half the screen width, the first item's x and
            // a fixed amount; it is added to start only after RefreshEnd and MoveBoundsBack have
            // run.
            float start = (Screen.width / 2f) - dailyItems[0].transform.position.x - 206.25f;

            scrollList.RefreshEnd();
            scrollList.MoveBoundsBack();

            scrollList.onElementChange = ElementChanged;

            scrollList.start += start;
            listCreated = true;
        }
	}

	void ButtonPressed(ButtonListItem.Type type, string value)
	{
        // Scrolls to the first element whose ButtonListItem id equals the pressed value; int.Parse
        // below throws a FormatException if an id is not a number.
        scrollList.ForceCurrentElement(t => t.GetComponent<ButtonListItem>().itemId == value, false);

        currentItemId = value;
        currentDay = int.Parse(currentItemId);

        RefreshStatus();
    }

	void ElementChanged(ButtonListItem.Type type, string value)
	{
        currentItemId = value;
        currentDay = int.Parse(currentItemId);

        RefreshStatus();
    }

	public override void Refresh()
	{
        // Completion states are applied first, then the active label and cooldown are set on top
        // of them.
        RefreshItemsCompletion();

        RefreshStatus();
    }

	private void RefreshStatus()
	{
        int seconds = DailyManager.Instance.CooldownSeconds;
        
        // Zero-based index of the day after the cleared one. Example: ClearedDay 4 with GetMaxStep
        // 5 gives 5, which is clamped to 4 and marked final.
        int nextDay = Mathf.Max(DailyManager.Instance.ClearedDay + 1, 0);

        bool isFinal = false;

        //Highest day is done
        if (nextDay >= DailyManager.Instance.GetMaxStep())
        {
            nextDay = DailyManager.Instance.GetMaxStep() - 1;
            isFinal = true;
        }

        int completed = 0;
        bool foundFirstActive = false;
        // All active labels are cleared first so that, after the second loop, at most one shows,
        // on the first Active or ActiveFailed day. dailyItems must hold at least GetMaxStep items.
        for (int i = 0; i < DailyManager.Instance.GetMaxStep(); i++)
        {
            DailyListItem item = dailyItems[i];

            item.activeLabel.SetActive(false);
        }

        for (int i = 0; i < DailyManager.Instance.GetMaxStep(); i++)
        {
            if (DailyManager.Instance.GetStateForDay(i) == DailyState.Completed)
            {
                completed++;
            }
            if (DailyManager.Instance.GetStateForDay(i) == DailyState.Active || DailyManager.Instance.GetStateForDay(i) == DailyState.ActiveFailed)
            {
                if (!foundFirstActive)
                {
                    dailyItems[i].activeLabel.SetActive(true);
                    foundFirstActive = true;
                }
            }
        }

        // A positive cooldown grays the button and passes Refresh and the seconds to Reinvoke. At
        // zero or below, the button is enabled and CancelInvoke drops the pending Refresh.
        if (seconds > 0)
        {
            raceCooldownDisplay.SetActive(true);
            raceCooldownDisplay.Set(seconds);
            raceButton.MakeGray(true);
            this.Reinvoke(Refresh, seconds);

            if (DailyManager.Instance.IsCurrentRaceRepeated())
            {
                raceCooldownDisplay.SetForRepeat();
            }
            else
            {
                raceCooldownDisplay.SetForNext();
            }
        }
        else
        {
            raceCooldownDisplay.SetActive(false);
            raceButton.SetEnabled(true);
            raceButton.MakeGray(false);
            this.CancelInvoke(Refresh);
        }

        if (nextDay > 0 && DailyManager.Instance.GetStateForDay(nextDay) == DailyState.Completed)
        {
            if (animateBusted)
            {
                // On the final day the completed day itself animates; otherwise the item before it
                // does. Example: nextDay 2, not final, animates item 1.
                dailyItems[isFinal ? nextDay : nextDay - 1].SetAnimatedBusted();
                animateBusted = false;
            }
			
            nextDay++;
        }
        else if (nextDay > 0 && DailyManager.Instance.GetStateForDay(nextDay - 1) == DailyState.ActiveFailed)
        {
            nextDay--;
        }

        if( nextDay >= DailyManager.Instance.GetMaxStep() )
        {
            nextDay = DailyManager.Instance.GetMaxStep() - 1;
        }
    }

    /// <summary>
    /// Gives each item the state DailyManager holds for it, looked up by zero-based day index.
    /// </summary>
    private void RefreshItemsCompletion()
    {
        DailyManager dailyManager = DailyManager.Instance;
        foreach (var item in dailyItems)
        {
            item.RefreshCompletion(dailyManager.GetStateForDay(int.Parse(item.itemId) - 1));
        }
        for (int i = 0; i < dailyItems.Count; i++)
        {
            dailyItems[i].RefreshCompletion(dailyManager.GetStateForDay(i));
        }
    }

	void RaceAction()
	{
        // The race started is whatever DailyManager.GetCurrentRace returns, independent of the
        // item scrolled to.
        MenuControl.instance.GoRace(DailyManager.Instance.GetCurrentRace());
	}
}
