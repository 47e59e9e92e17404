/*
 * On start, writes "Version" followed by CurrentBundleVersion.version into the required
 * TextMeshPro.
 */
using TMPro;

using UnityEngine;

[RequireComponent(typeof(TextMeshPro))]
public class VersionTMP : MonoBehaviour
{
    void Start()
    {
        GetComponent<TextMeshPro>().SetText(string.Format("Version {0}", CurrentBundleVersion.version));
    }
}
