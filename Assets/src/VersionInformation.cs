/*
 * Shows "Version: " followed by the version string from the "version" Resources asset, in this
 * object's Text.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Models;

public class VersionInformation : MonoBehaviour {

    void Start ()
    {
        var version = Resources.Load<VersionModel>("version");
        var text = GetComponent<Text>();

        text.text = string.Format("Version: {0}", version.toVersionStringWithEnvironment());
    }
}
