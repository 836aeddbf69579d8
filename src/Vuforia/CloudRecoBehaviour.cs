/*
 * An empty concrete subclass that inherits all of CloudRecoAbstractBehaviour's behaviour
 * unchanged.
 */
using UnityEngine;

namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {
    }
}
