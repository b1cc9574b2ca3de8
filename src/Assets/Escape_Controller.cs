/*
 * Loads the Menu scene when the event system sends this object a cancel event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Escape_Controller : MonoBehaviour, ICancelHandler  {
	
	void Start () {
	
	}
	
	void Update () {

	}
		
	public void OnCancel(BaseEventData eventData)
	{
		Application.LoadLevel ("Menu");
	}
}
