/*
 * Eases a RectTransform's left edge toward left every frame. With t = 10 × deltaTime, about a
 * sixth of the gap closes per frame at 60 fps.
 */
using UnityEngine;

public class StackEffect : MonoBehaviour
{
	public float left;

	private RectTransform rect;
	
	void Start()
	{
		rect = GetComponent<RectTransform>();
	}
	
	void Update()
	{
		var f = Mathf.Lerp(rect.offsetMin.x, left, Time.deltaTime * 10);
		
		rect.offsetMin = new Vector2(f, rect.offsetMin.y);
	}
}
