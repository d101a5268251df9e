/*
 * Maps pointer down and up on the hook button to Hook.hooking, and stops manual reeling on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HookHandler : MonoBehaviour , IPointerDownHandler, IPointerUpHandler {

    public void OnPointerDown(PointerEventData eventData){
		if(!Hook.hooking){
		Hook.hooking = true;
		}
    }

    public void OnPointerUp(PointerEventData eventData)
    {
		if(Hook.hooking){
			Hook.hooking = false;
		}
		// Clearing hookSpeed freezes a hooked item in place until the button is pressed again.
		Float.hookSpeed=0;
    }
}
