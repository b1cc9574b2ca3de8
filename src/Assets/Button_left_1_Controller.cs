/*
 * UI button that sets player 1's left flag while pressed and clears it on release, in the current
 * input slot, normally the pointer slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Button_left_1_Controller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler  {

	public MainController mainController;

	void Start () {
	
	}

	void Update () {
	
	}

	public void OnPointerDown (PointerEventData eventData) 
	{
		mainController.commands.player_1.left = true;
	}

	public void OnPointerUp (PointerEventData eventData) 
	{
		mainController.commands.player_1.left = false;
	}
}
