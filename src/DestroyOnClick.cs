/*
 * Any pointer click on this object tells InGameUIHandler to remove its color UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DestroyOnClick : MonoBehaviour, IPointerClickHandler {
	
	public void OnPointerClick(PointerEventData eventData)
	{
		InGameUIHandler.Instance.DestroyColorUI(); 
	}
}
