/*
 * A serializable container holding every saved block as a prefab name plus three-float position
 * and rotation arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Save
{
    [SerializeField]
    public List<Info> savedObjects = new List<Info>();
}

[Serializable]
public class Info
{
    public string name;

    public float[] pos;
    public float[] rot;
}
