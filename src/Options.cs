/*
 * Serializable options container that passes its Awake and Reset calls on to its gameplay options.
 */
using System;
using UnityEngine;

[Serializable]
public class Options {
    public GameplayOptions gameplay;

    public void Awake() {
        gameplay.Awake();
    }

    public void Reset() {
        gameplay.Reset();
    }
}
