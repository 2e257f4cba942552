/*
 * Pushes the age icons into the scroll items. Ages up to the given value are marked opened and
 * exactly that one is selected, and the value is kept for GetIndex.
 */
using UnityEngine;
using Dordevel;

public class AgeScrollManager : MonoBehaviour
{
	#region Public

	[SerializeField]
	[Range(1, 5)]
	private int openedAge;

	[SerializeField]
	private Sprite[] iconsOfAges = new Sprite[5];

	[SerializeField] 
	private AgeScrollItem[] items;

	#endregion

	public void RefreshCreatureScroll(int value = -1)
	{
        for (int i = 0; i < items.Length; i++)
		{
			// Example: value 3 opens items 0 to 2 and selects item 2. The default -1 leaves every
			// item locked and none selected.
			items[i].SetNewItem(iconsOfAges[i], i+1 <= value, i+1== value);
		}

		index = value;
	}

	public int GetIndex
	{
		get { return index; }
	}

	private void OnValidate()
	{
		RefreshCreatureScroll(openedAge);
	}

	#region Private

	private int index;

	#endregion
}
