using UnityEngine;

namespace Tiled2Unity
{
    public class TileAnimator : MonoBehaviour
    {
        public float StartTime = -1.0f;
        public float Duration = -1.0f;
        public float TotalAnimationTime = -1.0f;

        private float timer = 0.0f;
        MeshRenderer meshRenderer = null;

        void Awake()
        {
            // Requires a MeshRenderer on the same GameObject.
            meshRenderer = GetComponent<MeshRenderer>();
        }

        void Start()
        {
            timer = 0;
        }

        void Update()
        {
            // Increment the timer and wrap around if necessary
            timer += Time.deltaTime;
            // TotalAnimationTime must be above zero, or this loop never ends.
            while (timer > this.TotalAnimationTime)
                timer -= this.TotalAnimationTime;

            // When our StartTime and Duration is reached, enable/disable the renderer
            meshRenderer.enabled = (timer >= this.StartTime && timer < this.StartTime + this.Duration);
        }
    }
}
