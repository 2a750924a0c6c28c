/*
 * Lets the player draw an axis-aligned path of grid waypoints with the mouse. DrawStarted must be
 * called first, because it sets the start cell, creates the waypoint list and shows the cursor
 * marker. While drawing, Update snaps the mouse to the nearest cell, a left click adds a waypoint
 * and a right click removes the last one. Each change rebuilds every path section from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ITarget {
    bool Damaged();
}

public class WaypointGrid : MonoBehaviour
{
    bool mDrawing;
    List<Waypoint> mWaypoints;
    List<GameObject> mPathSections;
    public GameObject mPathSection;
    T90 mT90;
    int mStartX;
    int mStartY;
    public GameObject waypointTarget;
    public float gridSize;

    // Use this for initialization
    void Start()
    {
        waypointTarget.SetActive(false);
        mPathSections = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mDrawing)
        {
            Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // Rounds to the nearest cell: with gridSize 1, an offset of 2.6 gives floor(3.1) = 3,
            // while 2.4 gives floor(2.9) = 2.
            int x = Mathf.FloorToInt((worldPoint.x - transform.position.x) / gridSize + 0.5f);
            int y = Mathf.FloorToInt((worldPoint.y - transform.position.y) / gridSize + 0.5f);
            waypointTarget.transform.position = new Vector3(transform.position.x + x * gridSize, transform.position.y + y * gridSize, -1.0f);

            if (Input.GetMouseButtonDown(0))
            {
                AddWaypoint(x, y);
            }

            if(Input.GetMouseButtonDown(1))
            {
                RemoveLastWaypoint();
            }
        }
    }

    public void DrawStarted(int xStart, int yStart, T90 t90)
    {
        mT90 = t90;
        mDrawing = true;
        mWaypoints = new List<Waypoint>();
        waypointTarget.SetActive(true);
        mStartX = xStart;
        mStartY = yStart;
    }

    void AddWaypoint(int x, int y)
    {
        if(mWaypoints.Count > 0)
        {
            Waypoint w = mWaypoints[mWaypoints.Count - 1];
            // Clicking the last waypoint's cell again ends drawing and discards the waypoints and
            // their path.
            if(w.x == x && w.y == y)
            {
                mWaypoints.Clear();
                UpdateSections();
                waypointTarget.SetActive(false);
                mDrawing = false;
                return;
            }
        }

        mWaypoints.Add(new Waypoint(x, y));
        UpdateSections();
    }

    void RemoveLastWaypoint()
    {
        if (mWaypoints.Count > 0)
        {
            mWaypoints.RemoveAt(mWaypoints.Count - 1);
        }
        // This rebuilds even when the list was already empty, which leaves no sections.
        UpdateSections();
    }

    void UpdateSections()
    {
        foreach(GameObject v in mPathSections)
        {
            Destroy(v);
        }
        mPathSections.Clear();

        int x = mStartX;
        int y = mStartY;

        foreach (Waypoint w in mWaypoints)
        {
            // Each waypoint is joined to the running point by one vertical or horizontal section.
            // A waypoint that shares neither coordinate adds nothing and leaves the running point
            // unchanged.
            if (w.x == x)
            {
                GameObject g = Instantiate(mPathSection);
                float yDiff = Mathf.Abs(w.y-y);
                // The section is centred between the two cells and stretched along its length;
                // going from y 1 to y 4 gives a scale of 3 at y 2.5, and the position is then
                // multiplied by gridSize.
                float yPos = (y+w.y) / 2.0f;
                g.transform.localScale = new Vector3(0.5f, yDiff, 1);
                g.transform.localPosition = new Vector3(x * gridSize, yPos * gridSize, 0.0f);
                // Parenting with worldPositionStays set to false keeps the local position and
                // scale set above, now relative to this grid.
                g.transform.SetParent(transform, false);
                mPathSections.Add(g);
                y = w.y;
            }
            else if(w.y == y)
            {
                GameObject g = Instantiate(mPathSection);
                float xDiff = Mathf.Abs(w.x - x);
                float xPos = (x + w.x) / 2.0f;
                g.transform.localScale = new Vector3(xDiff, 0.5f, 1);
                g.transform.localPosition = new Vector3(xPos * gridSize, y * gridSize, 0.0f);
                g.transform.SetParent(transform, false);
                mPathSections.Add(g);
                x = w.x;
            }
        }
    }
}
