/*
 * Carries one placed map object's type, tile position and message as set by Initialise, and
 * switches its geometry child on or off through Enable and Disable.
 */
using UnityEngine;

/* ***ObjectHandler***
 */
 public class ObjectHandler : MonoBehaviour {
    public bool hide;
    public int transientId;
    public GameObject geometry;
    bool isEnabled;
    int type;
    int x;
    int z;
    string message;

    public void Initialise(int type, int x, int z, string message) {
        isEnabled = true;

        this.type = type;
        this.x = x;
        this.z = z;
        // Trimming drops whitespace such as a carriage return left on a map file line.
        this.message = message.Trim();
    }

    /// <summary>
    /// Gives object:type;x;z;message, the form MapHandler.LoadMap splits back apart.
    /// </summary>
    public string Serialise() {
        return "object:" + type + ";" + x + ";" + z + ";" + message;
    }

    public bool GetIsEnabled() {
        return isEnabled;
    }

    public int GetObjectType() {
        return type;
    }

    public int GetX() {
        return x;
    }

    public int GetZ() {
        return z;
    }

    public string GetMessage() {
        return message;
    }

    public void Enable() {
        isEnabled = true;
        geometry.SetActive(isEnabled);
    }

    public void Disable() {
        isEnabled = false;
        geometry.SetActive(isEnabled);
    }
}
