/*
 * Reloads the scene at build index 0 whenever the attached popup list's selection changes.
 */
using UnityEngine;

public class RestartGameOnChange : MonoBehaviour {
    void Start () {
        UIPopupList poplist = GetComponent<UIPopupList>();
        EventDelegate.Add(poplist.onChange, OnChange);
    }

    void OnChange () {
        Application.LoadLevel(0);
    }
}
