/*
 * A navigable button that passes its id to onChangeAction on touch down; a navigation accept runs
 * touch down and then touch up.
 */
using System;
using UnityEngine;

public class OptionButton : Button
{
	public System.Action<int> onChangeAction;
    public int id;

    public override void OnTouchDown()
    {
		// onChangeAction must already be assigned, as OptionCycler.SetChangeAction does, or
		// touching throws.
		onChangeAction(id);
    }

    public override void NaviAccept()
    {
        OnTouchDown();
        OnTouchUp();
    }

    public override void NaviSelect()
    {
    }

    public override void NaviDeselect()
    {
    }

    public override void OnEnable()
    {

        base.OnEnable();
    }

    public override void OnDisable()
    {

        base.OnDisable();
    }

    public override bool IsNaviSelectable()
    {
        return true;
    }
}
