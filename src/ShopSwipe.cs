/*
 * Scrolls a shop page horizontally. Drags set a per-frame speed x from the touch movement, and
 * Update moves the page by x while decaying x by 1 per frame toward 0. The position is clamped
 * between minWorldX and maxWorldX, which Init derives from a quarter of the screen width and the
 * page width.
 */
using UnityEngine;
using MIVEFEN;

public class ShopSwipe : HorizontalRoller {


	

	public Transform page;

	public float xOffset;
	
	public float width;

	bool mouseDown = false;
	public Vector3 mousePosition;
	public float x = 0;
	

	public float maxWorldX;
	public float minWorldX;


	void Awake () {
		
		
	}
	
	void Update () {
		// Decay example: x = 3.5 moves 3.5, 2.5, 1.5 and 0.5 on successive frames, then stops, 8
		// units in total. Reaching either bound also zeroes x.
		page.position += Vector3.right *x;
		if(x > 1) {
			x--;
		}
		else if(x < -1) {
			x++;
		}
		else{
			x = 0;
		}
		
		if(page.position.x > maxWorldX){
			page.position = new Vector3(maxWorldX, page.position.y, page.position.z);
			x = 0;
		}
		
		if(page.position.x < minWorldX){
			page.position = new Vector3(minWorldX, page.position.y, page.position.z);
			x = 0;
		}
	}
	
	
	
	public override void Init(){
		
		x = 0;
		
		xOffset = Screen.width/4f;
		Vector3 pixelOffset = new Vector3(xOffset, 0, 0);
		maxWorldX = Camera.main.ScreenToWorldPoint(pixelOffset).x;
		
		page.position = new Vector3(maxWorldX, page.position.y, page.position.z);
		
		
		
		// The range is mirrored around the page width: with maxWorldX 2 and width 10, the page
		// slides between 2 and −12.
		minWorldX = -width - maxWorldX;
		
		
		mouseDown = false;
	}
	
	
	
	protected override void ApplyMove () {
		base.ApplyMove();
	}
	
	public override void GoToEnd(){
		page.position = new Vector3(minWorldX, page.position.y, page.position.z);
	}
	
	public override void GoToBegin(){
		page.position = new Vector3(maxWorldX, page.position.y, page.position.z);
	}
	
	public override void Dragged(Vector2 touchPoint){
		if(mouseDown){
			x = touchPoint.x - mousePosition.x;
			mousePosition = touchPoint;
		}
	}
	
	public override void Pressed(Vector2 touchPoint){
		mousePosition = touchPoint;
		x = 0;
		mouseDown = true;
	}
	
	public override void Released(){
		mouseDown = false;
	}
}
