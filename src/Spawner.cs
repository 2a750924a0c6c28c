/*
 * Shows a blinking sprite while the spawner is busy: SetBusy switches the state, and Update
 * alternates between the busy and normal sprites every half second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Spawner : MonoBehaviour {
    public Sprite normalSprite;
    public Sprite busySprite;
    bool mBusy;
    float busyTimer;

    void Start()
    {
        GetComponent<SpriteRenderer>().sprite = normalSprite;
        mBusy = false;
    }

    public void SetBusy(bool busy)
    {
        mBusy = busy;
        if(!mBusy)
            GetComponent<SpriteRenderer>().sprite = normalSprite;
    }

    void Update () {
        if (mBusy)
        {
            busyTimer += Time.deltaTime;
            // Wrapping keeps busyTimer between 0 and about 1 second; for example, 1.02 becomes
            // 0.02, so the busy sprite shows only in the second half of each second.
            if (busyTimer > 1)
            {
                busyTimer -= 1.0f;
            }
            if (busyTimer > 0.5)
                GetComponent<SpriteRenderer>().sprite = busySprite;
            else
                GetComponent<SpriteRenderer>().sprite = normalSprite;
        }
    }
}
