/*
 * Calls Scale over and over to animate one blend shape at a time. Scale raises the weight from 0
 * to 100, lowers it back to 0, then switches between blend shapes 0 and 1.
 */
using UnityEngine;

public class Shapekey : MonoBehaviour
{
    SkinnedMeshRenderer smr;

    float mSize = 0f;

    bool flip = false;

    int key;
    bool switchKey = false;

    void Start()
    {
        smr = GetComponent<SkinnedMeshRenderer>();

        InvokeRepeating("Scale", 0.0f, 0.001f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Scale()
    {
        if (mSize >= 100)
        {
            flip = true;
        }

        if (mSize <= 0)
        {
            // This toggles each time the weight returns to 0. The first cycle uses key 1, the next
            // uses key 0, and so on.
            switchKey = !switchKey;

            flip = false;
        }
        
        if (switchKey)
        {
            key = 1;
        }
        else
        {
            key = 0;
        }

        if (flip == false)
        {
            smr.SetBlendShapeWeight(key, mSize);
            mSize += 1;
        }

        if (flip == true)
        {
            smr.SetBlendShapeWeight(key, mSize);
            mSize -= 1;
        }
        
    }
}
