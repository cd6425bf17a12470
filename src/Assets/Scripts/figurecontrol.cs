/*
 * Sets the figure's Animator parameters when uicamera calls it and, while eye following is on,
 * copies uicamera's distx and disty into the Animator every Update; anim is set only in Start, so
 * the other methods need Start to have run first.
 */
using UnityEngine;

[System.Serializable]
public class figurecontrol : UnityEngine.MonoBehaviour
{
	public uicamera uicam;
	private Animator anim;
	private bool eyefollow;

	public virtual void Start()
	{
		anim = GetComponent<Animator>();
	}

	public virtual void Update()
	{
		if(eyefollow){
			anim.SetFloat("distx", uicam.distx);
			anim.SetFloat("disty", uicam.disty);
		}
	}

	public virtual void motionset(int num){
		anim.SetInteger("motion", num);
	}

	public virtual void hairclick(){
		anim.SetTrigger("hairclick");
	}

	/// <summary>
	/// Counts the children whose names start with hai, in child order, and enables only the num-th
	/// one: hairset(3) shows hair3 and hides every other hair, while a num beyond their count hides
	/// them all.
	/// </summary>
	public virtual void hairset(int num){
		var h = 0;
		for(var i =0;i<transform.childCount;i++) {
			if(transform.GetChild(i).name.Substring(0,3) == "hai") {
				h++;
				transform.GetChild(i).gameObject.GetComponent<SkinnedMeshRenderer>().enabled = h == num;
			}
		}
	}

	public virtual void eyefollowio(bool io){
		eyefollow = io;
		anim.SetBool("eyefollow", io);
	}

	public virtual void menucall(bool io){
		anim.SetBool("menu", io);
	}
}
