/*
 * Empty abstract base that Boom and Smoke derive from, giving effect components a common type.
 */
using UnityEngine;

public abstract class EffectBase : MonoBehaviour
{
}
