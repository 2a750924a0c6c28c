/*
 * Empty marker component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class SortingLayerExposed : MonoBehaviour
    {
    }
}
