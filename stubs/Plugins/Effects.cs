// Plain stand-ins for effect plug-ins: CameraShake (Thinksquirrel), ThunderAndLightning (DigitalRuby)
// and 2DxFX. They keep the values the scripts set; nothing shakes or is drawn.
using UnityEngine;

namespace Thinksquirrel.CShake
{
    public class CameraShake : MonoBehaviour
    {
        public int Shakes;
        public static void ShakeAll() { foreach (var s in FindObjectsOfType<CameraShake>()) s.Shakes++; }
        public void Shake() { Shakes++; }
    }
}

namespace DigitalRuby.ThunderAndLightning
{
    public class LightningBoltShapeSphereScript : MonoBehaviour
    {
        public float Radius;
        public int Generations = 6;
        public float ChaosFactor = 0.15f;
    }
}

public class _2dxFX_DesintegrationFX : MonoBehaviour
{
    public float Desintegration;
    public float _Alpha = 1;
    public float Seed;
}
