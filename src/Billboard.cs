/*
 * Each frame, also in edit mode, aligns the object with the main camera's rotation.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Billboard : MonoBehaviour 
{
    private void LateUpdate()
    {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
    }
}
