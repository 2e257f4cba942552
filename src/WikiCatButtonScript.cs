/*
 * Shows one cat in a wiki list, using the cat's own sprite when opened or a default sprite
 * otherwise; a click runs the optional callback, then opens that cat's detail popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WikiCatButtonScript : MonoBehaviour , IPointerClickHandler {
	[SerializeField] private Image catImage;
	[SerializeField] private Sprite defaultCatSprite;
	[SerializeField] private Transform importantIco;
	private int idCat;

	private System.Action callBack;

	public void Init(int idCat, bool isOpened, System.Action callBack ) {
		this.callBack = callBack;
		this.idCat = idCat;
		catImage.sprite = !isOpened ? defaultCatSprite : CatsAndUniversesDB.GetCatInfo(PlayerData.PlayerProgressData.GetActualUniverse, idCat).CatSprite;
		importantIco.gameObject.SetActive(false);
	}

	#region IPointerClickHandler implementation
	public void OnPointerClick(PointerEventData eventData)
	{
		// The callback may be null, and the popup opens either way.
		if(callBack!=null)
			callBack();
		GuiController.Instance.OpenWikiDetailPopup(idCat);
	}
	#endregion
}
