/*
 * Shows a slider value on the attached Text as a rounded percentage, so 0.456 becomes 46%.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowSliderValue : MonoBehaviour
{
	public void UpdateLabel (float value) 
	{
		var labelComponent = this.GetComponent<Text>();
		if(labelComponent != null)
		{
			labelComponent.text = Mathf.RoundToInt(value*100f) + "%";
		}
	}
}
