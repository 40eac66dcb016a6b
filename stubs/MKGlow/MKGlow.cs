// Stand-in for the MK Glow image effect, MKGlowSystem.MKGlow (rendering does not run here): a plain
// component the code turns on and off.
using UnityEngine;

namespace MKGlowSystem
{
    public class MKGlow : MonoBehaviour
    {
    }
}
