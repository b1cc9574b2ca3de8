/*
 * UI button that sets player 2's right flag while pressed and clears it on release, in the current
 * input slot, normally the pointer slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Button_right_2_Controller : MonoBehaviour, IPointerDownHandler, IPointerUpHandler  {

	public MainController mainController;

	void Start () {
	
	}

	void Update () {
	
	}

	public void OnPointerDown (PointerEventData eventData) 
	{
		mainController.commands.player_2.right = true;
	}

	public void OnPointerUp (PointerEventData eventData) 
	{
		mainController.commands.player_2.right = false;
	}
}
