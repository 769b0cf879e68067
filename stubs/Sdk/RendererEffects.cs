// Stand-ins for third-party camera/renderer effects (ShadowProjector, MobileColorGrading, Kino.Bloom):
// nothing but the `enabled` switch inherited from Behaviour; nothing is rendered here.
using UnityEngine;

public class ShadowProjector : Behaviour
{
}

public class MobileColorGrading : Behaviour
{
}

namespace Kino
{
    public class Bloom : Behaviour
    {
    }
}
