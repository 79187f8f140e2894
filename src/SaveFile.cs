/*
 * Base type for save data; each subclass must implement RestoreDefaults.
 */
using UnityEngine;

public abstract class SaveFile {
    public abstract void RestoreDefaults();
}
