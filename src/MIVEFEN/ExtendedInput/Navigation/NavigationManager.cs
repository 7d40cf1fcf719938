using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Navigation
{
  /// <summary>
  /// The NavigationManager handles input for navigation of UI items. 
  /// It handles controller-like input as well as automatic selection
  /// when a controller is connected.
  /// </summary>
  public class NavigationManager : MonoBehaviour
  {
    #region Variables

    /// <summary>
    /// Static so the single manager and its state survive scene loads; Create is the only place
    /// that sets this.
    /// </summary>
    static NavigationManager instance;
    /// <summary>
    /// Shared by every registered item; RegisterItem keeps it free of duplicates, so Remove in
    /// DeregisterItem takes out the only copy.
    /// </summary>
    static List<INavigatable> items = new List<INavigatable>();
    public static INavigatable currentItem;
    static Vector2 lastItemPosition;
    static INavigatable nextItem;
    static Vector2 inputDirection;
    static float lastFrameTime;
    static float inputSeparationTime;
    /// <summary>
    /// A newly registered item that outranks the current one by more than this is selected at once,
    /// and items ranked this far below the current one are skipped when navigating. With 30,
    /// priority 50 over a current 10 forces selection; 40 over 10 does not.
    /// </summary>
    static int forceSelectionPriorityThreshold = 30;
    /// <summary>
    /// Seconds a tilt must wait before it can move the selection again while the stick stays held.
    /// </summary>
    static float inputSeparationDelay = .5f;
    static NavigationVisualizer visualizer;
    static bool inputSuppressed = false;
    public static string loadError;
    /// <summary>
    /// Counts down by real frame time; the controller count is rechecked each time it reaches zero,
    /// so roughly once per second.
    /// </summary>
    static float controllerCheckTime = 1f;
    static bool anyControllersWereConnected;
    public static bool anyControllersConnected;
    /// <summary>
    /// Turns on the per-frame pressed-key scan in Update.
    /// </summary>
    static bool logKeys = true;
    List<KeyCode> keys = new List<KeyCode>();
    List<KeyCode> newKeys = new List<KeyCode>();

    #endregion

    #region Properties

    static INavigatable CurrentItem
    {
      get { return currentItem; }
    }

    /// <summary>
    /// True only between SelectItem storing its target and clearing it again at the end of the same
    /// call.
    /// </summary>
    static bool HasNextItem
    {
      get { return nextItem != null; }
    }

    public static Vector2 LastInputDirection
    {
      get { return inputDirection; }
    }

    public static bool Active { get; set; }

    public static bool SuppressedByRebind { get; set; }

    public static bool SuppressedByRaceLoader { get; set; }

    public static bool SuppressedByGame { get; set; }

    /// <summary>
    /// Any one of the three flags is enough to stop all navigation input.
    /// </summary>
    static bool Suppressed
    {
      get { return SuppressedByRebind || SuppressedByRaceLoader || SuppressedByGame; }
    }

    static bool Enabled
    {
      get { return Active && !Suppressed; }
    }

    #endregion

    #region Public methods


    /// <summary>
    /// Shows the cursor visualizer.
    /// </summary>
    public static void ShowVisualizer()
    {
      if (visualizer)
      {
        visualizer.indicator.gameObject.SetActive(true);
      }
    }


    /// <summary>
    /// Hides the cursor visualizer.
    /// </summary>
    public static void HideVisualizer()
    {
      if (visualizer)
      {
        visualizer.indicator.gameObject.SetActive(false);
      }
    }


    /// <summary>
    /// Creates the navigation manager. 
    /// Will do nothing if one already exists.
    /// </summary>
    /// <param name="parent">The empty GameObject parent that will be used. Optional.</param>
    public static void Create(Transform parent = null)
    {
      // If a game object isn't specified, this GameObject becomes a gobal MonoBehavior
      if (!instance)
      {
        // Created under its own name and marked to survive scene changes, so the registered items
        // and the selection outlive the scene that called Create.
        GameObject go = new GameObject("NavigationManager");
        DontDestroyOnLoad(go);
        instance = go.AddComponent<NavigationManager>();

        if (parent)
          go.transform.parent = parent;

        // Spawn the visualizer
        visualizer = NavigationVisualizer.Spawn(instance.transform);

        // Navigation manager is active by default
        Active = true;

        // Load the input data
        GameInput.Load(GameInputLoadComplete);
      }
    }

    /// <summary>
    /// A failed load only records the message in loadError; navigation keeps running.
    /// </summary>
    static void GameInputLoadComplete(bool success, string errorMessage)
    {
      if (!success)
      {
        loadError = errorMessage;
      }
    }


    /// <summary>
    /// Registers the UI item with the NavigationManager.
    /// UI items must be registered with the NavigationManager to be selectable.
    /// </summary>
    /// <param name="item">UI item</param>
    public static void RegisterItem(INavigatable item)
    {
      // Don't add it to the list if it already exists in there
      if (!items.Contains(item))
      {
        items.Add(item);

        // Only forces selection when something is already selected; with nothing selected, auto
        // selection or directional input picks the first item.
        if (currentItem != null && item.GetNaviPriority() - currentItem.GetNaviPriority() > forceSelectionPriorityThreshold)
        {
          // force select
          SelectItem(item);
        }
        RefreshDebugList();
      }
    }


    /// <summary>
    /// Deregisters the item with the NavigationManager.
    /// This un-does the effect of registration with <see cref="RegisterItem"/>
    /// </summary>
    /// <param name="item">UI item</param>
    /// <seealso cref="RegisterItem"/>
    public static void DeregisterItem(INavigatable item)
    {
      // Do deregistration tasks
      if (item == currentItem)
      {
        // Deselecting first means the removed item never stays as currentItem or stays shown by
        // the visualizer.
        DeselectCurrentItem();
      }
      // Remove the item from the list of registered items
      if (items.Contains(item))
      {
        items.Remove(item);
      }
      RefreshDebugList();
    }


    /// <summary>
    /// Accepts input on the currently selected item. 
    /// </summary>
    public static void AcceptCurrentItem()
    {
      if (currentItem != null)
      {
        currentItem.NaviAccept();
      }
    }


    /// <summary>
    /// Forces the selection of an item next frame.
    /// </summary>
    /// <param name="item">UI item</param>
    /// <param name="onlyIfSelected">Only select the item if there is a current item selected.</param>
    public static void ForceNavigateTo(INavigatable item, bool onlyIfSelected = true)
    {
      // While a selection is in progress, only the target is replaced; otherwise the item is
      // selected straight away rather than on the next frame.
      if (HasNextItem)
      {
        nextItem = item;
      }
      else if (!onlyIfSelected || currentItem != null)
      {
        SelectItem(item);
      }
    }


    /// <summary>
    /// Forces navigation in the specified direction. 
    /// This is useful when another controller is controlling navigation via an axis or touchpad.
    /// </summary>
    /// <param name="inputDir">Input direction.</param>
    public static void ForceNavigateInDirection(Vector2 inputDir)
    {
      // Stored so LastInputDirection reports this direction as if it came from the stick.
      inputDirection = inputDir;
      NavigateInDirection(inputDirection);
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Visually and actually deselects the current item.
    /// </summary>
    static void DeselectCurrentItem()
    {
      // deselect actual item
      if(currentItem != null)
        currentItem.NaviDeselect();

      // no more item
      currentItem = null;

      // visualizer
      visualizer.Set(currentItem);
    }


    /// <summary>
    /// Auto selects the most-highest-priority item among our items.
    /// Handy on launch.
    /// </summary>
    static void SelectHighestPriorityItem()
    {
      // find the most high priority
      int highestPriority = int.MinValue;
      // Ties keep the first item met in registration order, because only a strictly greater
      // priority replaces it.
      INavigatable maxItem = null;
      foreach (INavigatable item in items)
      {
        int p = item.GetNaviPriority();
        if (p > highestPriority)
        {
          highestPriority = p;
          maxItem = item;
        }
      }

      // select the max item
      if (maxItem != null)
      {
        SelectItem(maxItem);
      }
    }


    /// <summary>
    /// Gets the highest priority items.
    /// </summary>
    /// <returns>The highest priority items.</returns>
    static List<INavigatable> GetHighestPriorityItems()
    {
      // this method creates a list of the highest priority items
      List<INavigatable> highestPriorityItems = new List<INavigatable>();

      // no items, whatever, don't bother
      if (items.Count < 1)
        return highestPriorityItems;

      // declare it as int.MinValue if you want to allow all priorities
      int highestPriority = int.MinValue;

      // find the highest priority
      foreach (INavigatable item in items)
      {
        int p = item.GetNaviPriority();
        if (p > highestPriority)
        {
          highestPriority = p;
        }
      }

      // collect the items with the highest priority
      foreach (INavigatable item in items)
      {
        // Every item sharing the top priority is kept, so one or more items come back whenever the
        // list is not empty.
        if (item.GetNaviPriority() == highestPriority)
          highestPriorityItems.Add(item);
      }

      return highestPriorityItems;
    }


    /// <summary>
    /// Select the specified item.
    /// </summary>
    /// <param name="item">UI item</param>
    static void SelectItem(INavigatable item)
    {
      // Stored before deselecting so HasNextItem is true during the switch; currentItem is read
      // from here afterwards.
      nextItem = item;
      // Deselect the current item if it exists
      DeselectCurrentItem();

      // Assign the new item and select it.
      currentItem = nextItem;
      // item must not be null here, since NaviSelect is called on it with no check.
      currentItem.NaviSelect();

      // Set the visualizer
      visualizer.Set(currentItem);

      // Zero out the next item and remember the last non-null item's position
      lastItemPosition = currentItem.GetNaviPosition();
      // The position is kept so that, after deselection, auto selection can pick the item nearest
      // to where the cursor last was.
      nextItem = null;
    }


    /// <summary>
    /// Find the most appropriate item in the specified direction.
    /// </summary>
    /// <param name="dir">Dir.</param>
    static INavigatable FindItemInDirection(Vector3 dir)
    {
      // dir is normalized, so the dot product below is the distance of the target along the input
      // direction.
      dir = dir.normalized;
      Vector3 dirNorm = dir;
      // With nothing selected the search starts at the origin and only considers the top-priority
      // items.
      Vector2 curPos = currentItem == null ? Vector2.zero : currentItem.GetNaviPosition();

      float highestAlignment = float.NegativeInfinity;
      INavigatable highestItem = null;

      // if we aren't pointing anywhere, then pick the best item from some list
      // ie) highest priority
      List<INavigatable> itemsToUse = (currentItem == null) ? GetHighestPriorityItems() : items;

      // pick the best item
      for (int i = 0; i < itemsToUse.Count; i++)
      {
        INavigatable item = itemsToUse[i];

        // this is the item we're on, skip
        if (currentItem != null && (item == currentItem || item == null || currentItem.GetNaviPriority() - item.GetNaviPriority() > forceSelectionPriorityThreshold))
          continue;

        // if we don't want to use the item, skip
        if (!item.IsNaviSelectable())
          continue;

        // find vector pointing from current position to the target item
        Vector3 dirToItem = (item.GetNaviPosition() - curPos);

        // Zero means the item lies exactly sideways; only negative values are skipped, so such
        // items still count.
        float alignment = Vector3.Dot(dirNorm, dirToItem);

        // items behind the input direction are skipped
        if (alignment < 0)
          continue;

        // the distance of the target item also factors in
        float distSqr = dirToItem.sqrMagnitude;
        // A target at the same spot would divide by zero; Epsilon gives it a very large score
        // instead.
        if (Mathf.Approximately(distSqr, 0))
        {
          distSqr = Mathf.Epsilon;
        }
        // Close, well-aligned items score highest, scaled up one percent per priority point.
        // Example: alignment 2 at squared distance 4 with priority 50 gives 0.5 * 1.5 = 0.75.
        float modAlignment = (alignment / distSqr) * (1f + item.GetNaviPriority() / 100f);

        // we want the most well aligned item
        if (modAlignment > highestAlignment)
        {
          highestAlignment = modAlignment;
          highestItem = item;
        }
      }

      // return whatever we found pointing in that direction
      return highestItem;
    }


    /// <summary>
    /// Naviagtes in a direction
    /// </summary>
    /// <param name="inputDir"></param>
    static void NavigateInDirection(Vector3 inputDir)
    {
      // Zero input, so just return
      if (inputDir == Vector3.zero)
        return;

      // If we got some input, set the following flags.
      inputSuppressed = true;
      // Starts the hold-off so a stick held in place does not move the selection every frame.
      inputSeparationTime = inputSeparationDelay;

      // Find any item in the direction to select.
      INavigatable item = FindItemInDirection(inputDir);
      // When nothing lies in that direction the selection stays as it is.
      if (item != null)
      {
        SelectItem(item);
      }
    }

    #endregion

    #region Monobehaviour events

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
      // Sets the baseline so the first Update measures a real frame time instead of the time since
      // startup.
      lastFrameTime = Time.realtimeSinceStartup;

      RefreshControllersConnected();
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
      if (Enabled)
      {
        // Used for input separation, calculated on first line
        float frameTime = Time.realtimeSinceStartup - lastFrameTime;
        // Real time is used so the timers keep running when Time.timeScale is zero.
        lastFrameTime = Time.realtimeSinceStartup;

        // Handle controller connected / disconnected states
        HandleConnectionStates(frameTime);

        // Auto select an item if we don't have one and we expect a controller to be used
        HandleAutoSelection(frameTime);

        // Handle input separation 
        // Expires the input suppressed state once its separation time has run out
        HandleInputSeparation(frameTime);

        // Gets a direction from the input system and use it to navigate in the direction
        inputDirection = GetInputDirection();
        // Runs after the separation timer has been updated, so a hold-off that ran out this frame
        // already lets the stick move on.
        NavigateInDirection(inputDirection);

        // Get the input for accepting. This could be buttons A, Start..anything that accepts
        if (GameInput.IsKeyDown(GameKey.Accept))
        {
          AcceptCurrentItem();
        }

        // Detect keys, for debugging purposes
        if (logKeys)
          DetectPressedKeyOrButton();
      }
    }

    /// <summary>
    /// Handle checking for controller connect and disconnect.
    /// </summary>
    /// <param name="frameTime">Frame time.</param>
    void HandleConnectionStates(float frameTime)
    {
      controllerCheckTime -= frameTime;
      if (controllerCheckTime <= 0f)
      {
        // Reset to a fixed second rather than carrying over the overshoot.
        controllerCheckTime = 1f;
        RefreshControllersConnected();
      }
    }


    void RefreshControllersConnected()
    {
      // Refresh controller connected
      anyControllersWereConnected = anyControllersConnected;
      // The previous value is kept first so that only the change to no controllers triggers a
      // deselect.
      anyControllersConnected = GameInput.ConnectedControllerCount > 0;
    }


    /// <summary>
    /// Handle auto selection if necessary.
    /// </summary>
    /// <param name="frameTime">Frame time.</param>
    void HandleAutoSelection(float frameTime)
    {
      // Autoselection only happens if a controller is connected
      if (anyControllersConnected)
      {
        // Select an item if none is selected yet
        if (currentItem == null && items.Count > 0)
        {
          // Skipped when items is empty, which matters because AutoSelectItem passes its result to
          // SelectItem with no null check.
          AutoSelectItem();
        }
      }
      else if (anyControllersWereConnected)
      {
        // No controllers connected, so deselect the current item
        DeselectCurrentItem();
      }
    }


    /// <summary>
    /// Automatically selects a UI item
    /// </summary>
    void AutoSelectItem()
    {
      // Select the item closest to the last used item's position out of the ones with the highest priority
      List<INavigatable> highestPriorityItems = GetHighestPriorityItems();

      // For each item, find the minimum distance relative to the last item's position
      float minDistance = float.MaxValue;
      INavigatable minItem = null;
      for (int i = 0, len = highestPriorityItems.Count; i < len; i++)
      {
        INavigatable item = highestPriorityItems[i];

        // lastItemPosition starts at zero, so before any selection this picks the top-priority
        // item closest to the origin.
        float dist = Vector2.Distance(item.GetNaviPosition(), lastItemPosition);
        if (dist < minDistance)
        {
          minDistance = dist;
          minItem = item;
        }
      }

      // Select the item with the minimum distance
      SelectItem(minItem);
    }


    /// <summary>
    /// Handles a suppressed input after it is no longer needed.
    /// </summary>
    /// <param name="frameTime"></param>
    void HandleInputSeparation(float frameTime)
    {
      // If (we should have suppressed the input) AND (we have time left to separate this from the next input)
      if (inputSuppressed && inputSeparationTime > 0)
      {
        // The timer only runs while input is suppressed; letting go of the stick also clears
        // suppression in GetInputDirection.
        inputSeparationTime -= frameTime;
        // If the time has expired then we can deprecate the input suppressed bool
        if (inputSeparationTime <= 0)
        {
          inputSuppressed = false;
        }
      }
    }


    /// <summary>
    /// Handles input stuff. Checks the game input static class to determine whether we are navigating.
    /// </summary>
    Vector3 GetInputDirection()
    {
      // Each axis reads from -1 to 1. Readings under 0.1 on both axes count as no input.
      Vector2 axisDirection = new Vector2(GameInput.GetAxis(GameAxis.Horizontal, true), GameInput.GetAxis(GameAxis.Vertical, true));

      // Get the magnitude of the joystick direction
      if (Mathf.Abs(axisDirection.x) < 0.1f && Mathf.Abs(axisDirection.y) < 0.1f)
      {
        // Don't let them navigate with really tiny movements
        axisDirection = Vector2.zero;

        // Remove the suppressed flag so that we can go all the way up to 0
        inputSuppressed = false;
      }
      else if (inputSuppressed)
      {
        // Navigating is currently suppressed, so override the direction 
        return Vector2.zero;
      }

      return axisDirection;
    }


    /// <summary>
    /// Detects any keyboard or controller keys that are currently down.
    /// </summary>
    void DetectPressedKeyOrButton()
    {
      newKeys = GameInputUtils.GetAllPressedKeyCodes();

      // This comparison is not used anywhere; only the list of keys pressed last is kept.
      bool same = newKeys.Count() == keys.Count() && !newKeys.Except(keys).Any();

      // Remember the keys that are down
      keys = new List<KeyCode>(newKeys);
    }

    #endregion

    #region Debug methods
    static void RefreshDebugList()
    {
      if (visualizer)
      {
        // Only updates the inspector list of item names shown by the visualizer.
        visualizer.itemNames = items.Select(ifi => ifi.ToString()).ToArray();
      }
    }

    static string GetTag()
    {
      return "[NavigationManager] ";
    }
    #endregion
  }
}
