/*
 * An empty concrete subclass that inherits all of BackgroundPlaneAbstractBehaviour's behaviour
 * unchanged.
 */
using UnityEngine;

namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
