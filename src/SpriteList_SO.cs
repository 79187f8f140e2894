/*
 * Holds a plain list of sprites as a reusable asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/SpriteList")]
public class SpriteList_SO : ScriptableObject
{
    public List<Sprite> sprites;
}
