/*
 * A clickable move marker for board square x, y. It grows from zero scale toward 2.5, and a click
 * calls BoardManager.MoveChess with the marker's coordinates.
 */
using UnityEngine;

public class MoveablePoint : MonoBehaviour
{
    [HideInInspector]
    public int x;
    [HideInInspector]
    public int y;
    /// <summary>
    /// x and y must be set before the object is enabled, since they position the marker only here.
    /// </summary>
    private void OnEnable()
    {
        transform.localScale = Vector3.zero;
        transform.localPosition = BoardManager.instance.GetBoardPosition(x, y);
    }
    public void OnMouseUpAsButton()
    {
        BoardManager.instance.MoveChess(x, y, false);
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 vec3 = Vector3.Lerp(transform.localScale, new Vector3(2.5f, 2.5f, 1), Time.deltaTime * 10);
        transform.localScale = vec3;
    }
}
