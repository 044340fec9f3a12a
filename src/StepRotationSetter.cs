/*
 * Gives every Steps object in the scene the same world rotation, taken from rotation.
 */
using UnityEngine;

public class StepRotationSetter : MonoBehaviour
{
    public Vector3 rotation;

    public void Set()
    {
        Steps[] steps = FindObjectsOfType<Steps>();
        foreach (var item in steps)
        {
           item.transform.eulerAngles = rotation;
        }
    }
}
