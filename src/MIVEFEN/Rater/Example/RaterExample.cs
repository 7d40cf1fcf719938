/*
 * On start, registers this component as the static instance and initializes the StandardRater
 * singleton; its GUI callback draws nothing.
 */
using UnityEngine;

namespace MIVEFEN.Rater.Example
{
    public class RaterExample : MonoBehaviour {
	    /// <summary>
	    /// Reassigned in every Start call, so the most recently started component wins.
	    /// </summary>
	    public static RaterExample instance;
	
	    public GameObject raterWindow;
	
	    private string[] triggers = new string[] { "show_apprater_1", "show_apprater_2" };

        private void Start () {
		    instance = this;
		    StandardRater.Instance.Init ();
	    }

        private void OnGUI()
        {
        }
    }
}
