/*
 * Lets UI events show or hide this panel's GameObject.
 */
using UnityEngine;

public class PanelScript : MonoBehaviour
{
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
