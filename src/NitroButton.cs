/*
 * On-screen nitro button registered with the navigation system while enabled. Touches, the N key
 * or the nitro game key press it, and each frame it reads the assigned Car's nitro state to drive
 * shader cutoffs and a pulsing glow. NoNitro hides the nitro graphics at once, while SetDisabled
 * fades them out. SetCar must be called before the first Update, which reads the car every frame.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.ExtendedInput.Navigation;

public class NitroButton : MultiTouchButton  {
    public bool isPressed;

    public SpriteRenderer underlay;
    public Sprite emptyButton;
    public SpriteRenderer thunder;
    public SpriteRenderer thunderGlow;
    public SpriteRenderer nitrousGlow;
    public SpriteRenderer nitrous;
    public Color pressdColor;
    public Color releasedColor;
    public Color inactiveColor;
    public GameObject padIcon;
    public GameObject throttle;
    public bool pressable = true;
    private float maxTime = 6f;

    private Car car;
    private float currentProgress;
    private float time;

    private bool nitroStart;
    private float alfa;

    private void OnEnable() {
        NavigationManager.RegisterItem(this);
    }

    private void OnDisable() {
        NavigationManager.DeregisterItem(this);
    }

    public void NoNitro () {
        // Stops responding to presses, swaps the underlay to the empty sprite and hides all four
        // nitro graphics.
        pressable = false;
        underlay.sprite = emptyButton;
        thunder.gameObject.SetActive(false);
        thunderGlow.gameObject.SetActive(false);
        nitrousGlow.gameObject.SetActive(false);
        nitrous.gameObject.SetActive(false);

    }

	public void SetDisabled () {
        pressable = false;
        thunder.gameObject.SetActive(false);
        thunderGlow.gameObject.SetActive(false);
        // The coroutine is started by name, so the string must match the FinalGlow method exactly.
        StartCoroutine("FinalGlow");
    }
    
    public  void SetState(int state) {
        if (isPressed) {
            underlay.color = pressdColor;
        } else {
            underlay.color = releasedColor;
        }     
    }

    public override void OnTouchDown(Vector2 position) {
        if (pressable) {
            base.OnTouchDown(position);
            underlay.color = pressdColor;
            isPressed = true;
        }
    }

    public override void OnTouchUp (Vector2 position) {
        if (pressable) {
            base.OnTouchUp(position);
            underlay.color = releasedColor;
        }
        // isPressed is cleared even when the button is not pressable, so a release never leaves it
        // set.
        isPressed = false;
    }

    public void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    public void SetCar(Car car) {
        this.car = car;
    }

    public override void NaviAccept() {
        // Controller accept performs a full tap, pressing and releasing in the same call.
        OnTouchDown(Vector2.zero);
        OnTouchUp(Vector2.zero);
    }

    IEnumerator FinalGlow() {
        float finalGlowTime = 0;
        float alfaNormal = 1;
        while (alfaNormal>0) {
            alfa = Mathf.Sin(time / 50);
            Color nitroGlowColor = new Color(1f, 1f, 1f, alfa);
            nitrousGlow.color = nitroGlowColor;
            // Nitrous alpha falls by sin(finalGlowTime/50) each frame, starting with a zero step,
            // so the fade speeds up until alpha reaches 0 and both graphics are hidden.
            alfaNormal-= Mathf.Sin(finalGlowTime / 50);
            Color nitroColor = new Color(1f, 1f, 1f, alfaNormal);
            nitrous.color = nitroColor;
            finalGlowTime += Time.deltaTime;
            time += Time.deltaTime;
            yield return null;
        }
        nitrousGlow.gameObject.SetActive(false);
        nitrous.gameObject.SetActive(false);   
        
    }
	
    void Update() {
        if (NavigationManager.anyControllersConnected && throttle.activeSelf == false  && pressable == true ) { 
            padIcon.SetActive(true);
        }
        if (Input.GetKeyDown(KeyCode.N)) {         
            // Keyboard and game-key input only call OnTouchDown, so isPressed stays set until
            // OnTouchUp runs.
            OnTouchDown(Vector2.zero);
        }
        if (MIVEFEN.ExtendedInput.GameInput.IsKeyDown(MIVEFEN.ExtendedInput.GameKey.Nitro)) {
            OnTouchDown(Vector2.zero);
        }
          if (car.NitroOn) {
          nitroStart = true; 
            // Maps the nitro time ratio into a cutoff of 0.13–0.27; a ratio of 0.5 gives 0.5 ×
            // 0.14 + 0.13 = 0.20.
            float endTime = Mathf.Clamp01(car.NitroCurrentTime / car.NitroMaxTime);
            endTime *= 0.14f;
            endTime += 0.13f;
            thunder.material.SetFloat("_Cutoff", endTime);
            thunderGlow.material.SetFloat("_Cutoff", endTime);
            // In Update, time advances only while nitro is on, so the glow pulse holds still
            // otherwise.
            time += Time.deltaTime;
          }
          // Glow alpha pulses between 0 and 0.2.
          alfa = (Mathf.Sin(time * 10) + 1) / 10f;
          Color glow = new Color(1f, 1f, 1f, alfa);



          thunderGlow.color = glow;
          nitrousGlow.color = glow;
             
    }
 }
