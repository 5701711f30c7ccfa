/*
 * Steps through four start cameras, with each method hiding the previous camera and showing the
 * next, and rpcam4 also hides CountDown321. They need to run in the order rpcam2, rpcam3, rpcam4,
 * since each one only hides its predecessor.
 */
using UnityEngine;

public class rpcam_starer : MonoBehaviour {
	
	public GameObject rpcam_st1;
	public GameObject rpcam_st2;
	public GameObject rpcam_st3;
	public GameObject rpcam_st4;
	public GameObject CountDown321;

	void rpcam2()
	{
		rpcam_st1.SetActive(false);
		rpcam_st2.SetActive(true);
	}
	void rpcam3()
	{
		rpcam_st2.SetActive(false);
		rpcam_st3.SetActive(true);
	}
	void rpcam4()
	{
		rpcam_st3.SetActive(false);
		CountDown321.SetActive(false);
		rpcam_st4.SetActive(true);
	}
}
