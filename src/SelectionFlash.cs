/*
 * Pops a highlight in from zero scale each time it is enabled, then eases it toward a scale of (2,
 * 2, 1) every frame.
 */
using UnityEngine;

public class SelectionFlash : MonoBehaviour
{
    private void OnEnable()
    {
        this.gameObject.transform.localScale = Vector3.zero;
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 vec3 = Vector3.Lerp(transform.localScale, new Vector3(2, 2, 1), Time.deltaTime * 8);
        transform.localScale = vec3;
    }
}
