// Stand-in for the PlanarRealtimeReflection effect (rendering does not run here): a plain component the
// code turns on and off.
using UnityEngine;

public class PlanarRealtimeReflection : MonoBehaviour
{
}
