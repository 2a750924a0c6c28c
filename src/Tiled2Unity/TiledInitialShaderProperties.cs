using UnityEngine;

namespace Tiled2Unity
{
    public class TiledInitialShaderProperties : MonoBehaviour
    {
        // Only opacity is settable, but this is how we might do it for other shader properties
        [Range(0.0f, 1.0f)]
        public float InitialOpacity = 1.0f;

        void Awake()
        {
            MeshRenderer meshRenderer = this.gameObject.GetComponent<MeshRenderer>();
            // At full opacity the material is left untouched, so no per-object material copy is
            // created.
            if (this.InitialOpacity != 1.0f)
            {
                // Materials without _Color are left as they are; the colour's RGB is set to white.
                if (meshRenderer.material.HasProperty("_Color"))
                    meshRenderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, this.InitialOpacity));
            }
        }
    }
}
