/*
 * Each frame moves this object to the target's x and y, keeping its own z, so an attached camera
 * tracks the target.
 */
using System;
using System.Security;
using UnityEngine;


[System.Serializable]
public class CameraFollow2DJS : MonoBehaviour
{
    public Transform target;

    private Transform cam;

    public void Start()
    {
        cam = transform;
    }

    public void Update()
    {
        cam.position = new Vector3(target.position.x, target.position.y, cam.position.z); // keep player centered
    }
}
