/*
 * An empty concrete subclass that inherits all of CylinderTargetAbstractBehaviour's behaviour
 * unchanged.
 */
using UnityEngine;

namespace Vuforia
{
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    }
}
