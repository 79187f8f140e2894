/*
 * A serializable class with no members, so it holds no data.
 */
using UnityEngine;

[System.Serializable]
public class ControlsSave
{

}
