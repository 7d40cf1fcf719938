/*
 * A demo navigation target that shows its state by color. Selecting, deselecting and accepting set
 * a current color, and each frame paints the renderer with that color, or with the inactive color
 * when isSelectable is false. It joins NavigationManager while enabled and leaves it when
 * disabled, and a mouse click acts like a navigation accept.
 */
using UnityEngine;
using MIVEFEN.ExtendedInput.Navigation;

namespace MIVEFEN.ExtendedInput.Example{
	public class ExampleButton : MonoBehaviour, INavigatable {
		public Color normalColor;
		public Color inactiveColor;
		public Color selectedColor;
		public Color acceptedColor;

		Color currentColor;

		public bool isSelectable = false;

		public int priority;

		void Start(){
			currentColor = normalColor;
		}
	
		void ClickAction () {
			currentColor = acceptedColor;
		}

		string GetItemName(){
			return "Item " + gameObject.name;
		}

		void Update () {
			// Looks up the renderer every frame; Renderer.material gives this object its own
			// instance of the material.
			Renderer rend = gameObject.GetComponent<Renderer>();
			rend.material.color = IsNaviSelectable()  ? currentColor : inactiveColor;
		}
		//resgiter and deregister field required
		void OnEnable(){
			NavigationManager.RegisterItem(this);
		}

		void OnDisable(){
			NavigationManager.DeregisterItem(this);
		}

		public void NaviSelect () {
			currentColor = selectedColor;
		}

		public void NaviDeselect () {
			currentColor = normalColor;
		}

		public void NaviAccept () {
			ClickAction();
		}

		public bool IsNaviSelectable () {
			return isSelectable;
		}

		public Vector2 GetNaviPosition () {
			// Drops z when the world position becomes a Vector2.
			return transform.position;
		}

		public int GetNaviPriority () {
			return priority;
		}

		void OnMouseDown () {
			ClickAction();
		}
	}
}
