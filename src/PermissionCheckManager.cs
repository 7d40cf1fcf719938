/*
 * On Awake, loads an Android Java class through AndroidJavaClass and calls its static
 * permission-request method.
 */
using UnityEngine;

public class PermissionCheckManager : MonoBehaviour {

    static AndroidJavaClass javaClass;

	void Awake () {
        javaClass = new AndroidJavaClass("com.syrivex.permissionplugin.UnityPlugin");
        javaClass.CallStatic("grantMeAllDangerousPermissions");

    }
	
	public void ShouldBeOkayToStartTheApplicationNow() {
    }
}
