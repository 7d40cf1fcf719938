using UnityEngine;

namespace MIVEFEN.ExtendedInput.Navigation
{
  /// <summary>
  /// A visualizer for the <see cref="NavigationManager"/> class.
  /// This MonoBehaviour both initializes a visualizer and tells it what to display.
  /// It can be used in the editor without being initialized by the <see cref="NavigationManager"/>.
  /// </summary>
  public class NavigationVisualizer : MonoBehaviour
  {
    /// <summary>
    /// The fields below are inspector read-outs that Update refreshes each frame while debugEnabled
    /// is set.
    /// </summary>
    [HeaderAttribute("Debug")]
    public bool debugEnabled = true;

    /// <summary>
    /// The indicator.
    /// </summary>
    public Transform indicator;

    /// <summary>
    /// The current item.
    /// </summary>
    INavigatable currentItem;

    /// <summary>
    /// The priority display.
    /// </summary>
    public TextMesh priorityDisplay;

    // Debug string representations
    [TextAreaAttribute, SpaceAttribute(20)]
    public string currentItemString;
    public string[] itemNames;
    public string[] joystickNames;
    public float axisVertical;
    public float axisHorizontal;
    [TextAreaAttribute(3, 15)]
    public string debugBindString;
    public bool suppressedByRebind;

    /// <summary>
    /// Spawns the navigation visualizer.
    /// </summary>
    /// <returns>The spawned visualizer.</returns>
    /// <param name="parent">The parent transform.</param>
    public static NavigationVisualizer Spawn(Transform parent)
    {
      // The NavigationVisualizer prefab has to be in a Resources folder, and its root must have
      // this component.
      GameObject go = (GameObject)Instantiate(Resources.Load("NavigationVisualizer"));
      go.transform.parent = parent;

      return go.GetComponent<NavigationVisualizer>();
    }

    void Start()
    {
      // Starts with no item, which puts the indicator off screen.
      Set(null);
    }


    /// <summary>
    /// Moves the indicator to the specified position.
    /// </summary>
    /// <param name="pos">Position.</param>
    public void SetPos(Vector2 pos)
    {
      if (indicator)
      {
        indicator.transform.position = pos;
      }
    }


    /// <summary>
    /// Set the specified item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void Set(INavigatable item)
    {
      currentItem = item;
      if (indicator)
      {
        // With no item the indicator is moved far below the view instead of being hidden.
        Vector2 pos = item == null ? new Vector2(0f, -1000f) : item.GetNaviPosition();
        string itemString = item == null ? "null" : item.ToString();

        indicator.transform.position = pos;
        currentItemString = itemString;
      }

      if (priorityDisplay)
      {
        // Shows 0 when there is no item.
        int priority = item == null ? 0 : item.GetNaviPriority();
        priorityDisplay.text = priority.ToString();
      }
    }


    void Update()
    {
      // Set pos
      if (currentItem != null)
      {
        // Follows the item each frame, so moving items keep the indicator on them.
        SetPos(currentItem.GetNaviPosition());
      }

      if (debugEnabled)
      {
        // Populate debug values
        joystickNames = Input.GetJoystickNames();
        axisVertical = GameInput.GetAxis(GameAxis.Vertical, true);
        axisHorizontal = GameInput.GetAxis(GameAxis.Horizontal, true);
        debugBindString = GameInput.GetDebugString();
        suppressedByRebind = NavigationManager.SuppressedByRebind;
      }
    }
  }
}
