/*
 * Wraps ConnectivityBase as one lazily created shared instance reached through GetInstance. Init
 * and Connected forward to the base class's InitInternal and IsConnected.
 */
using UnityEngine;
using MIVEFEN.Connectivity.Internal;

public class ConnectChecker : ConnectivityBase {
    
    private static ConnectChecker instance;
    public static ConnectChecker GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new ConnectChecker();
            }
            return instance;
        }
    }
    /// <summary>
    /// Private, so GetInstance is the only way to create one.
    /// </summary>
    private ConnectChecker() : base()
    {
        
    }

    public void Init()
    {
        InitInternal();
    }
    
    public bool Connected()
    {
        return IsConnected();
    }
}
