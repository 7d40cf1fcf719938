/*
 * Runs a scripted sequence through an Animator. Other code changes states by setting triggers, and
 * state scripts such as AnimatronLerpObject look up transforms through GetCamera. Init runs from
 * Awake. It finds the fader, gives gameplayUI to every StartCountdown behaviour and, outside boss
 * races, fires hideLoaderBackground at once. A mouse press fires that trigger if it has not fired
 * yet. Once the background is hidden, a press fades the view out, fires userClicked and fades it
 * back in.
 */
using UnityEngine;
using System.Collections;
using System;

namespace MIVEFEN.Helpers
{
    

    public class Animatron : MonoBehaviour
    {
        public AnimatronFader fader;
        public Animator animator;
        public GameObject gameplayUI;
        public Transform[] cameras;
        public bool clickRegistered;

        private bool hideLoaderBackground;
        
        /// <summary>
        /// Returns false with a null transform when the array is missing or the index is outside 0
        /// to Length - 1. For example, with three cameras, index 3 fails.
        /// </summary>
        public bool GetCamera(int cameraNr, out Transform cameraTransform)
        {
            cameraTransform = null;
            if (cameras == null)
            { return false; }
            if (cameraNr >= 0 && cameraNr < cameras.Length)
            {
                cameraTransform = cameras[cameraNr];
            }
            else
            {   return false;   }
            return true;
        }

        public void Awake()
        {
            this.Init();
        }

        public void Init()
        {
            if (fader == null)
            { fader = transform.GetComponentInChildren<AnimatronFader>();      }
            
            // animator must be assigned before Awake, because Init reads its behaviours without a
            // null check.
            var countdownScripts = animator.GetBehaviours<StartCountdown>();
            foreach (StartCountdown sc in countdownScripts)
            {
                sc.gameplayUI = gameplayUI;
            }

            // When Race.current is null or the race is a boss race, the background stays until the
            // first click hides it.
            if (Race.current != null && Race.current.RaceVariant != RaceVariant.Boss)
            {
                SwitchToState("hideLoaderBackground");
                hideLoaderBackground = true;
            }
        }


        public void FadeIn(Action onEnd, float time = 1f)
        {
            StartCoroutine(fader.FadeIn(onEnd, time));
        }

        public void FadeOut(Action onEnd, float time = 1f)
        {
            StartCoroutine(fader.FadeOut(onEnd, time));
        }

        private void Update()
        {
            // GetMouseButton is true on every frame the button is held, so clickRegistered makes
            // one press act only once.
            if (Input.GetMouseButton(0) && !clickRegistered)
            {
                // Here clickRegistered is set and the fade begins. Within this class only Wait
                // clears the flag, so the fade branch does not clear it for later presses.
                if (hideLoaderBackground)
                { clickRegistered = true; UserCkick(); }
                else
                {
                    SwitchToState("hideLoaderBackground");
                    hideLoaderBackground = true;
                    clickRegistered = true;
                    // After 0.1 seconds, Wait clears clickRegistered, so a later press can reach
                    // the fade branch.
                    StartCoroutine("Wait");
                }

            }

            if (Input.GetKeyDown(KeyCode.Q))
                      {  
                              SwitchToState("raceFinished");                    
                      }
                      
        }

        IEnumerator Wait()
        {
            yield return new WaitForSeconds(.1f);
            clickRegistered = false;
        }

        private void UserCkick()
        {
            FadeOut(OnUserClickFadeEnd, .5f);

        }

        /// <summary>
        /// Runs when the half-second fade-out ends. userClicked fires while the view is covered,
        /// then the view fades back in over half a second.
        /// </summary>
        private void OnUserClickFadeEnd()
        {
            animator.SetTrigger("userClicked");
            FadeIn(null, .5f);
            clickRegistered = true;
        }
        

        public void SwitchToState(string triggerName)
        {
            animator.SetTrigger(triggerName);
        }
    }
}
