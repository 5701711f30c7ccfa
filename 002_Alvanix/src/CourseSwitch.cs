/*
 * On Awake, activates the first disperPunctuation objects in disper and deactivates the rest.
 */
using UnityEngine;
public class CourseSwitch : MonoBehaviour
{
	public Transform[] changer;
	public GameObject[] deleter;
	
	public int   disperPunctuation = 1;
	public GameObject[] disper;
	
	void Awake()
	{
		int length = disper.Length; 
		if(length <= 0)
			{
				return;
			}
		// Expects disperPunctuation to lie between 0 and disper.Length. For example, 1 with three
		// objects shows only disper[0].
		for(int i=0;i<disperPunctuation;i++)
		{
			ChangeRenderer(disper[i],true);
		}	
		for(int i=disperPunctuation;i<length;i++)
		{
			ChangeRenderer(disper[i],false);
		}	
	}
	
	public void ChangeRenderer (GameObject go, bool  flg)
	{
		go.SetActive (flg);
	}
	
	void Start()
	{
	}
	
	void OnDestroy()
	{
	}
	
	void Update()
	{
	}
	
	void OnTriggerEnter( Collider other )
	{
	}
	
	void OnTriggerExit( Collider other )
	{
	}
	
	void OnTriggerStay( Collider other )
	{
	}
}
