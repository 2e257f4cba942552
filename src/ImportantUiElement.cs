/*
 * Lifts a UI button above other UI and forwards clicks on it. Init finds a Button in this object
 * or its children and adds an overriding Canvas (order 100 on layer "Clouds"), a GraphicRaycaster
 * so that canvas receives pointer input, and a click handler routed to Click. ClickEvent fires
 * once, then is cleared; destroying this component removes the three added components.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImportantUiElement : MonoBehaviour
{
	public event Action ClickEvent;
	
	private Canvas canvas;
	private GraphicRaycaster graphicRaycaster;
	private ImportantUiElementClickHandler clickHandler;

	public void Init()
	{
		GameObject go = GetComponentInChildren<Button>().gameObject;
		canvas = go.AddComponent<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingLayerName = "Clouds";
		canvas.sortingOrder = 100;
		graphicRaycaster = go.AddComponent<GraphicRaycaster>();
		clickHandler = go.AddComponent<ImportantUiElementClickHandler>();
		clickHandler.ClickHandler = Click;
	}

	public class ImportantUiElementClickHandler : MonoBehaviour, IPointerClickHandler
	{
		public Action ClickHandler;

		public void OnPointerClick(PointerEventData eventData)
		{
			ClickHandler?.Invoke();
		}
	}

	private void OnDestroy()
	{
		Destroy(clickHandler);
		Destroy(graphicRaycaster);
		Destroy(canvas);
	}

	private void Click()
	{
		ClickEvent?.Invoke();
		ClickEvent = null;
	}
}
