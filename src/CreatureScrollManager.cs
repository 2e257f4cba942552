/*
 * Fills the creature scroll items from the current universe's cat list. Items up to the given
 * count are marked opened and that one is selected, and the count is kept for GetIndex.
 */
using UnityEngine;
using Dordevel;

public class CreatureScrollManager : MonoBehaviour
{
	#region Public

    [SerializeField]
    [Range(1,25)]
    private int openedCreatures;

	[SerializeField] 
	private CreatureScrollItem[] items;


	#endregion

	public void RefreshCreatureScroll(int value = -1)
	{
	    // Without progress data the universe falls back to 0.
	    int universe = PlayerData.PlayerProgressData != null ? PlayerData.PlayerProgressData.GetActualUniverse : 0;
	    var creatures = CatsAndUniversesDB.GetAllCatInfos(universe);

        // With the default -1 the count comes from the player's opened cats, clamped to 1..25, so
        // at least the first item is opened.
        if (value == -1)
		{
		    value = Mathf.Clamp(PlayerData.PlayerProgressData.GetCountOpenedCats(),1,25);
		}


        for (int i = 0; i < items.Length; i++)
		{
			items[i].SetNewItem(creatures[i].CatSprite, i+1 <= value, i+1== value);
		}

		index = value;
	}

	public int GetIndex
	{
		get { return index; }
	}

	private void OnValidate()
	{
		RefreshCreatureScroll(openedCreatures);
	}

	#region Private

	private int index;

	#endregion
}
