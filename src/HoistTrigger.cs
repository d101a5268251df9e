/*
 * When a collider tagged HoistTrigger enters, swaps its layer between 9 and 16, marked up and
 * down; colliders on other layers keep theirs.
 */
using UnityEngine;

public class HoistTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        
        if (other.transform.tag == "HoistTrigger")
        {
            if (other.gameObject.layer == 9) // up
            {
                other.gameObject.layer = 16; // down
            }
            else if (other.gameObject.layer == 16) // down
            {
                other.gameObject.layer = 9; // up
            }
        }
    }
}
