/*
 * Drives a droid unit toward a point or a repair target with a coroutine that sets its Rigidbody2D
 * velocity each frame. MoveTo and Repair only rewrite the shared target fields, so a coroutine
 * that is already running picks up the new target, and the moving flag stops a second one from
 * starting. When the unit comes within 0.7 units of a HitTarget, or collides with its repair
 * target, it starts that target's repair, asks the Robots component two parents up to spawn a
 * replacement T90 at mySpawner, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Waypoint
{
    public Waypoint(int x_, int y_) { x = x_; y = y_; }
    public int x, y;
}

public class T90 : MonoBehaviour {
    public GameObject mySpawner;

    Vector2 mTarget;
    bool moving = false;
    bool repair = false;
    GameObject repairTarget;

    // Use this for initialization
    void Start()
    {
        moving = false;
        repair = false;
    }

    // Update is called once per frame
    void Update () {

    }

    public void MoveTo(Vector2 target)
    {
        mTarget = target;
        repair = false;
        repairTarget = null;
        // Only one Move coroutine runs at a time, and it reads mTarget every frame, so changing
        // the target here redirects the unit mid-move.
        if (!moving)
            StartCoroutine(Move());
    }

    public void Repair(GameObject target)
    {
        mTarget = new Vector2(target.transform.position.x, target.transform.position.y);
        repair = true;
        repairTarget = target;
        Debug.Log(repairTarget);
        if (!moving)
            StartCoroutine(Move());
    }

    public void Activate()
    {
        GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.0f, 0.0f);
    }

    public void Deactivate()
    {
        GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f);
    }

    IEnumerator Move()
    {
        moving = true;
        while((mTarget - new Vector2(transform.position.x, transform.position.y)).magnitude > 0.1f)
        {
            Vector2 toTarget = mTarget - new Vector2(transform.position.x, transform.position.y);
            float angle = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg;
            // Atan2 gives the heading in degrees from the +x axis, and the sprite is turned to
            // that heading plus 90 degrees.
            transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);

            if (repairTarget)
            {
                if (repairTarget.GetComponent<HitTarget>())
                {
                    if ((mTarget - new Vector2(transform.position.x, transform.position.y)).magnitude < 0.7f)
                    {
                        CollideWithHitTarget();
                    }
                }
            }

            // Speed is read every frame from the Robots component on the grandparent, so this
            // object must sit exactly two levels below it.
            float moveSpeed = transform.parent.parent.GetComponent<Robots>().GetDroidSpeed();
            GetComponent<Rigidbody2D>().velocity = (mTarget - new Vector2(transform.position.x, transform.position.y)).normalized * moveSpeed;
            yield return 0;
        }
        // The loop ends once the unit is within 0.1 units of the target, so the position is
        // snapped onto the target at z = -1 and the velocity is cleared.
        transform.position = new Vector3(mTarget.x, mTarget.y, -1);
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        moving = false;
    }

    void CollideWithHitTarget()
    {
        HitTarget h = repairTarget.GetComponent<HitTarget>();
        if (h != null)
            h.StartRepair();
        transform.parent.parent.GetComponent<Robots>().SpawnT90(false, mySpawner);
        Destroy(gameObject);
    }

    void OnCollision(Collision2D other)
    {
        // Runs from both collision enter and collision stay, but acts only in repair mode and only
        // on the chosen target.
        if (repair && other.gameObject == repairTarget)
        {
            HullTarget h = other.gameObject.GetComponent<HullTarget>();
            if (h != null)
                h.StartRepair();
            transform.parent.parent.GetComponent<Robots>().SpawnT90(false, mySpawner);
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        OnCollision(other);
    }

    private void OnCollisionStay2D(Collision2D other)
    {
        OnCollision(other);
    }
}
