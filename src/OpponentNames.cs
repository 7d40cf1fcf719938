/*
 * Holds a list of names and returns a random one from it.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class OpponentNames
{
    public string[] names;

    public OpponentNames() {}

    public string GetRandom()
    {
        return names.GetRandom();
    }
}
