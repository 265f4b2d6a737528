using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pulses the object's scale between normal size and double size, swapping direction once per full
/// blend.
/// </summary>
public class AvatarFlash : MonoBehaviour
{
    float sumTime;
    int colorIndex;
    Vector3[] colr = { Vector3.one, (Vector3.one * 2) };
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    protected void Update()
    {
        // Each blend runs from 0 to 1 in steps of 0.04, so about 25 frames, then the direction
        // flips.
        if (sumTime >= 1)
        {
            colorIndex += 1;
            sumTime = 0;
        }
        // When z is 1, a is 0, and the reverse: the blend always runs from colr[a] toward colr[z],
        // alternating between growing and shrinking.
        int z = colorIndex % 2;
        int a = 0; if (z == 0) { a = 1; }
        this.gameObject.transform.localScale = Vector3.Lerp(colr[a], colr[z], sumTime);
        sumTime += 0.04f;
    }
}
