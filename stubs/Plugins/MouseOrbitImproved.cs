// Stand-in for MouseOrbitImproved (outside camera-orbit script): only used as a field's type.
using UnityEngine;

public class MouseOrbitImproved : MonoBehaviour
{
}
