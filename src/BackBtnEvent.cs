/*
 * Raises onBackClick when Escape is pressed, which Unity also reports for the Android back button.
 */
using UnityEngine;
using UnityEngine.Events;

public class BackBtnEvent : MonoBehaviour
{
    public UnityEvent onBackClick;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            onBackClick.Invoke();
        }
    }
}
