using UnityEngine;

public enum TileType
{
    empty,
    floor, up, down, left, right
}

public class Tilemap : MonoBehaviour {
    public Sprite[] tiles;
    /// <summary>
    /// Not created by this class; stays null until something assigns it.
    /// </summary>
    public TileType[,] map;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
