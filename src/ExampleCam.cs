/*
 * Only holds inspector references to an orbit script and image effects, and its Start and Update
 * are empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExampleCam : MonoBehaviour
{
    public MouseOrbitImproved mouseOrbit;
    public List<MonoBehaviour> ImageEffectsList = new List<MonoBehaviour>();

    void Start()
    {
    }

    void Update()
    {
    }
}
