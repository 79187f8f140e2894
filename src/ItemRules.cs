/*
 * A serializable class with no members, so it holds no data.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class ItemRules
{

}
