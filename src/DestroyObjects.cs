/*
 * Removes placed objects that collide with this one. An object on layer 9 has its position read
 * from its name, its per-position saved keys and SaveManager entry removed, and is then destroyed.
 */
using UnityEngine;

public class DestroyObjects : MonoBehaviour {

	private SaveManager sm;

	void Awake(){
		sm = GameObject.FindGameObjectWithTag ("GameController").GetComponent<SaveManager>();
	}
		
	void OnCollisionEnter(Collision other) {
		if (other.transform.gameObject.layer == 9) {

			// The name must have at least four '|'-separated parts: a prefix, then x, y and z. For
			// example, 'A|4|2|6' gives (4,2,6), and a part that fails to parse yields 0.
			Vector3 pos = new Vector3 (GetFloat(other.transform.gameObject.name.Split('|')[1],0f), GetFloat(other.transform.gameObject.name.Split('|')[2],0f),GetFloat(other.transform.gameObject.name.Split('|')[3],0f));
			if (other.transform.tag == "Cooking") {				
				ProtectedPrefs.DeleteKey ("CookState"+pos);
				ProtectedPrefs.DeleteKey ("CurrentItem"+pos);
				other.gameObject.GetComponent<Cooking> ().CleanSlot ();
			} else if (other.transform.tag == "PalmStand") {				
				ProtectedPrefs.DeleteKey ("Tree"+pos);
			} else if (other.transform.tag == "WaterFilter") {				
				ProtectedPrefs.DeleteKey ("WaterFilt"+pos);
				other.gameObject.GetComponent<WaterFilter> ().CleanSlot ();
			} 
			sm.RemoveElement (other.transform.gameObject.name.Split('|')[0]+"(",pos);
			Destroy (other.transform.gameObject);
		}
	}

	private float GetFloat (string stringValue, float defaultValue)
	{
		float result	=	defaultValue;

		float.TryParse (stringValue, out result);

		return	result;
	}     
}
