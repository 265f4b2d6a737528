/*
 * Pulses a Text's alpha between 1 and 0.5, taking about one second each way. len counts seconds
 * and serves as the Lerp t, which clamps at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFocusEffect : MonoBehaviour
{
	public Text text;
	
	float len = 0;
	
	float from = 1;
	float target = 0.5f;
	
	void Start()
	{
	}
	
	void Update()
	{
		len += Time.deltaTime;
		
		var a = Mathf.Lerp(from , target, len);
		
		// Once the fade gets within 0.01 of either end, the direction reverses and the timer
		// restarts.
		if (a <= 0.51f)
		{
			target = 1;
			from = 0.5f;
			len = 0;
			
		} else if (a >= 0.99f)
		{
			target = 0.5f;
			from = 1;
			len = 0;
		}
		
		text.color = new Color(text.color.r, text.color.g, text.color.b, a);
	}
}
