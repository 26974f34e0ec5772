/*
 * Wraps a re-login. It stores the caller's four callbacks, then runs postLoginController with the
 * platform id and uuid saved in UserData. Each outcome goes through its own handler, which calls
 * the matching stored callback if it is set; a successful login first sets getLoginBonusFlag.
 */
using System;
using UnityEngine;


public class ReLoginController : SingletonMonoBehaviour<ReLoginController> {


	public	PostLoginController	postLoginController;


	System.Action			gameError_;
	System.Action			gameMaintenance_;
	System.Action			normalEnd_;
	System.Action			goTitle_;

	bool LoginProcessFlag;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void RequestReLogin(System.Action normalend = null, System.Action error = null, System.Action maintenance = null, System.Action title = null)
	{
		normalEnd_	= normalend;
		goTitle_	= title;
		gameError_	= error;
		gameMaintenance_ = maintenance;

		postLoginController.RequestPostLogin(UserData.Instance.platformId, UserData.Instance.uuId, ReLoginComplete, ReLoginGameError, ReLoginGameMaintenance, ReLoginApplicationUpdate);
	}


	void ReLoginGameError()
	{
		if (gameError_ != null)
			gameError_();
	}


	void ReLoginGameMaintenance()
	{
		if (gameMaintenance_ != null)
			gameMaintenance_();
	}


	void ReLoginApplicationUpdate()
	{
		if (goTitle_ != null)
			goTitle_();
	}


	void ReLoginComplete()
	{
		// Set before normalEnd_ runs, so that callback already sees the flag.
		UserData.Instance.getLoginBonusFlag = true;
		
		if (normalEnd_ != null)
			normalEnd_();
	}
}
