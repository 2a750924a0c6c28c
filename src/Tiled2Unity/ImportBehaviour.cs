using UnityEngine;

namespace Tiled2Unity
{
    public class ImportBehaviour : MonoBehaviour
    {
        // ImportName is just metadata left over from the Tiled2Unity import
        public string ImportName;

        // This script is used to import Tiled maps and tileset. 
        // This behaviour should be removed once the import is done.
	    void Update () 
        {
            // Logs every frame, not once, so a leftover importer keeps showing in the console.
            Debug.LogError(string.Format("ImportBehaviour {0} left in scene after importing. Check if import was successful and remove this object from scene {1}", ImportName, this.gameObject.name));
	    }

    }
}
