/*
 * Passes a hair number to the cap's Animator as its integer parameter hair.
 */
using UnityEngine;

[System.Serializable]
public class capcontrol : UnityEngine.MonoBehaviour
{
	public virtual void reposition(int num){
		GetComponent<Animator>().SetInteger("hair", num);
	}
}
