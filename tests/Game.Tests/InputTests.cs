using System.Reflection;
using MIVEFEN.ExtendedInput;
using MIVEFEN.ExtendedInput.Example;
using MIVEFEN.ExtendedInput.Navigation;
using UnityEngine;
using Xunit;

public class InputTests
{
	static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	// The throttle item's button (InputBindingItem.PressAction) in the binding window, then one pad
	// button held, then a swap with another action's button; the scene's part is the window's
	// items, labels and overlays.
	[Fact]
	public void ReboundThrottleKeyWorksAfterReload()
	{
		GameStart.Ensure();
		var window = Make<InputBindingWindow>("InputBindingWindow");
		window.bindingKeyOverlay = new GameObject("overlay");
		window.bindingKeyLabel = Make<TextMesh>("keyLabel");
		window.invalidGroup = new GameObject("invalid");
		InputBindingItem[] items = new InputBindingItem[5];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = Make<InputBindingItem>("item" + i);
			items[i].keyNameDisplay = Make<TextMesh>("name");
			items[i].label = Make<TextMesh>("label");
			items[i].parent = window;
		}
		window.throttleBind = items[0]; window.brakeBind = items[1]; window.nitroBind = items[2];
		window.camChangeBind = items[3]; window.pauseBind = items[4];
		items[0].key = GameKey.Throttle;
		// The item's button, then the pad button held until the window takes it.
		void Rebind(InputBindingItem item, KeyCode held)
		{
			typeof(InputBindingItem).GetMethod("PressAction", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
			Input.keysHeld.Add(held);
			GameStart.Run(1f);
			Input.keysHeld.Clear();
		}
		try
		{
			Rebind(items[0], KeyCode.JoystickButton12);
			Assert.False(window.IsRebinding());

			GameInput.Load();
			Input.keysDown.Add(KeyCode.JoystickButton12);
			Assert.True(GameInput.IsKeyDown(GameKey.Throttle));
			Input.keysDown.Clear();
			Input.keysDown.Add(KeyCode.JoystickButton9); // the old default no longer throttles
			Assert.False(GameInput.IsKeyDown(GameKey.Throttle));
			Input.keysDown.Clear();

			// Shift (the brake item) given ChangeCam's pad button: the window swaps the two.
			items[1].key = GameKey.Shift;
			Rebind(items[1], KeyCode.JoystickButton2);
			GameInput.Load();
			Assert.Equal(KeyCode.JoystickButton2, GameInput.GetKey(GameKey.Shift, InputDeviceCode.GamePad));
			Assert.Equal(KeyCode.JoystickButton3, GameInput.GetKey(GameKey.ChangeCam, InputDeviceCode.GamePad));
		}
		finally
		{
			Input.keysHeld.Clear(); Input.keysDown.Clear();
			GameInput.ResetToDefaults();
			Object.Destroy(window.gameObject);
			foreach (var item in items) Object.Destroy(item.gameObject);
			GameStart.Run(0.2f);
		}
	}

	// The pad's stick (the stand-in's "Horizontal" axis) moves the selection between two menu
	// controls; then the pad's Back button closes only the window on top.
	[Fact]
	public void StickMovesTheSelectionAndBackClosesTheTopWindow()
	{
		GameStart.Ensure();
		var left = Make<Touchable>("left");
		var right = Make<Touchable>("right");
		left.transform.position = new Vector3(1000f, 0f, 0f);
		right.transform.position = new Vector3(1001f, 0f, 0f);
		var below = Make<NotificationsPromptWindow>("NotificationsPromptWindow");
		var top = Make<CreditsWindow>("CreditsWindow");
		top.label = Make<TMPro.TextMeshPro>("credits");
		top.roller = Make<VerticalRoller>("roller");
		// The project lacks the selection marker's prefab (its root holds a NavigationVisualizer): the test
		// supplies it and has the manager created again, so that it spawns the marker.
		Resources.TestPrefabs["NavigationVisualizer"] = Resources.Load<NavigationVisualizer>("NavigationVisualizer").gameObject;
		Object.Destroy(Object.FindObjectOfType<NavigationManager>().gameObject);
		Engine.RunFrames(1);
		NavigationManager.Create();
		try
		{
			NavigationManager.ForceNavigateTo(left, false);
			Input.axes["Horizontal"] = 1f;
			GameStart.Run(0.1f);
			Input.axes.Clear();
			Assert.Same(right, NavigationManager.currentItem);

			below.ShowFor(Notifications.Place.Fuel);
			top.Show();
			Input.keysDown.Add(KeyCode.JoystickButton1);
			Engine.RunFrames(1);
			Input.keysDown.Clear();
			Assert.False(top.IsActive());
			Assert.True(below.IsActive());
			Assert.Same(below, EscapeButtonHandler.backStack[EscapeButtonHandler.backStack.Count - 1]);
		}
		finally
		{
			Input.axes.Clear(); Input.keysDown.Clear();
			Resources.TestPrefabs.Remove("NavigationVisualizer");
			EscapeButtonHandler.Deregister(below); EscapeButtonHandler.Deregister(top);
			foreach (Component c in new Component[] { left, right, below, top, top.label, top.roller }) Object.Destroy(c.gameObject);
			GameStart.Run(0.1f);
		}
	}
}
